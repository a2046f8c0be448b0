/*
 * Exercises the montage manager's texture, material, lightmap and colour application on renderers
 * under the host's pool, including loading assets from the library's asset bundle. Bundle loads
 * are checked to leave the bundle-opened flag false. A library whose bundle path is missing is
 * checked to change nothing. Other tests change the object's name or its ObjData model to show
 * which objects and libraries each application skips. The helpers create materials by shader name,
 * child renderers under the pool, and library objects that belong to a named library.
 */
using Newtonsoft.Json;
using OneShot.Managers;
using UnityEngine;
using Xunit;
using Zalnorel.Global;

public class LooksTests : SceneTest
{
    /// <summary>
    /// Looked up on every use, so each assertion reads the renderer's current material.
    /// </summary>
    private MeshRenderer Plage => Host.Plage.GetComponent<MeshRenderer>();

    [Fact]
    public void TextureFromTheBundleGoesOnAPlageAtHalfScale()
    {
        // With Scale 3, the test expects a main texture scale of 0.5 on both axes, which the test
        // name calls half scale.
        Host.Montage.StartCORApplyTexture(Host.Plage.transform, 0, new OSLibTexture { FilePath = "tile_blue", Scale = 3 }, Host.OsLib);
        Assert.Same(PC.ShaderFullMaterial, Plage.material.shader);
        Assert.Equal("tile_blue", Plage.material.mainTexture.name);
        Assert.Equal(new Vector2(.5f, .5f), Plage.material.GetTextureScale("_MainTex"));
        Assert.False(PC.isAssetBundleOpened);
        // A bundle path that does not exist must not throw, and the texture from the first call
        // stays in place.
        var offline = new OSLib { AssetBundlePath = "example/missing" };
        Host.Montage.StartCORApplyTexture(Host.Plage.transform, 0, new OSLibTexture { FilePath = "tile_blue" }, offline);
        Host.Montage.StartCORApplyTexture2(Host.Plage.transform, 0, new OSLibTexture { FilePath2 = "tile_blue" }, offline);
        Assert.False(PC.isAssetBundleOpened);
    }

    [Fact]
    public void SecondTextureKeepsTheMaterialsScaleElsewhere()
    {
        // The object is renamed before the call, and _Diffuse and _MainTex are given different
        // scales so the assertions can show which scale the second texture takes.
        Host.Plage.name = "skimmer";
        Plage.material.SetTexture("_Diffuse", null);
        Plage.material.SetTextureScale("_Diffuse", new Vector2(3, 3));
        Plage.material.SetTextureScale("_MainTex", new Vector2(2, 2));
        Host.Montage.StartCORApplyTexture2(Host.Plage.transform, 0, new OSLibTexture { FilePath = "missing", FilePath2 = "tile_blue" }, Host.OsLib);
        Assert.Equal("tile_blue", Plage.material.GetTexture("_Diffuse").name);
        // _Diffuse ends at the _MainTex scale of 2 instead of its own scale of 3.
        Assert.Equal(new Vector2(2, 2), Plage.material.GetTextureScale("_Diffuse"));
        Assert.Equal(.8f, Plage.material.GetFloat("_Hueintensity"));
        Assert.Equal("tile_blue", Plage.material.mainTexture.name);
        Assert.False(PC.isAssetBundleOpened);
    }

    [Fact]
    public void TextureLeavesOtherLibrariesAndRefusesOtherShaders()
    {
        var texture = new Texture2D();
        // Give the pool a model from the OS3D_DESIGNER_SURFACE library; the texture call then
        // leaves the legacy shader untouched.
        Host.Pool.GetComponent<ObjData>().ObjectModel = ModelOf("OS3D_DESIGNER_SURFACE");
        Host.Montage.ApplyTextureOnHierarchy(Host.Plage.transform, 0, texture, 1);
        Assert.Equal("Legacy Shaders/Diffuse", Plage.material.shader.name);
        Host.Pool.GetComponent<ObjData>().ObjectModel = ModelOf("WelbenorPoolDesigner");
        // In the WelbenorPoolDesigner library, a Standard-shader material is refused with a
        // "cutted off" log, and it gets no texture.
        Plage.material.shader = Shader.Find("Standard");
        var log = Capture(() => Host.Montage.ApplyTextureOnHierarchy(Host.Plage.transform, 0, texture, 1));
        Assert.Contains("cutted off", log);
        Assert.Equal("Standard", Plage.material.shader.name);
        Assert.Null(Plage.material.mainTexture);
    }

    [Fact]
    public void MaterialsFromTheBundleByDataByNameAndBySecondFile()
    {
        var plage = Host.Plage.transform;
        // FilePath2 points at no asset, so the later StartCORApplyMaterial2 call leaves the
        // renderer without a material.
        var data = new OSLibMaterial { FilePath = "liner_sand", FilePath2 = "missing" };
        Host.Montage.StartCORApplyMaterial(plage, 0, data, Host.OsLib);
        Assert.Equal("liner_sand", Plage.material.name);
        Assert.Same(PC.ShaderFullMaterial, Plage.material.shader);
        Host.Montage.StartCORApplyMaterial2(plage, 0, data, Host.OsLib);
        Assert.Null(Plage.material);
        // The string overload finds the same bundle material by name.
        Host.Montage.StartCORApplyMaterial(plage, 0, "liner_sand", Host.OsLib);
        Assert.Equal("liner_sand", Plage.material.name);
        Assert.False(PC.isAssetBundleOpened);
        // With a missing bundle, none of the three calls replaces the liner_sand material.
        var offline = new OSLib { AssetBundlePath = "example/missing" };
        Host.Montage.StartCORApplyMaterial(plage, 0, data, offline);
        Host.Montage.StartCORApplyMaterial(plage, 0, "liner_sand", offline);
        Host.Montage.StartCORApplyMaterial2(plage, 0, data, offline);
        Assert.Equal("liner_sand", Plage.material.name);
        Assert.False(PC.isAssetBundleOpened);
    }

    [Fact]
    public void MaterialReplacesItsSlotAndSkipsTransparentAndObjectsOutsideALibrary()
    {
        var plage = Host.Plage.transform;
        var (liner, stone, glass) = (Material("Standard"), Material("Standard"), Material("Legacy Shaders/Transparent/Diffuse"));
        // With two slots, index 1 replaces only the second slot, while index 2 (past the last
        // slot) replaces both.
        Plage.materials = new[] { stone, stone };
        Host.Montage.ApplyMaterialOnHierarchy(plage, 1, liner, 1);
        Assert.Equal(new[] { stone, liner }, Plage.materials);
        Host.Montage.ApplyMaterialOnHierarchy(plage, 2, liner, 1);
        Assert.Equal(new[] { liner, liner }, Plage.materials);
        // A transparent legacy material is kept as it is.
        Plage.materials = new[] { glass };
        Host.Montage.ApplyMaterialOnHierarchy(plage, 0, liner, 1);
        Assert.Same(glass, Plage.material);
        Plage.materials = new[] { stone };
        // A model that is in no library, and an object with no ObjData above it, both keep their
        // stone material.
        Host.Pool.GetComponent<ObjData>().ObjectModel = new OSLibObject();
        Host.Montage.ApplyMaterialOnHierarchy(plage, 0, liner, 1);
        var loose = new GameObject("loose");
        loose.AddComponent<MeshRenderer>().material = stone;
        Host.Montage.ApplyMaterialOnHierarchy(loose.transform, 0, liner, 1);
        Object.Destroy(loose);
        Assert.Same(stone, Plage.material);
        Assert.Same(stone, loose.GetComponent<MeshRenderer>().material);
    }

    [Fact]
    public void MultiplyMaterialsAndMuretsFixTheObjectsShaders()
    {
        // The liner is a separate renderer under the pool, so these calls show when shaders
        // outside the passed hierarchy change.
        var bundle = WWW.LoadFromCacheOrDownload("example/bundle", 1).assetBundle;
        var liner = AddRenderer("liner", "Standard");
        liner.material = bundle.LoadAsset<Material>("liner_sand");
        Host.Montage.ApplyMaterialOnHierarchy(Host.Plage.transform, 0, Material("Standard"), 1);
        Assert.NotSame(PC.ShaderFullMaterial, liner.material.shader);
        // A Standard material leaves the liner's shader alone, but a Custom/Multiply material
        // switches it to the full-material shader; renaming the target to muret does the same.
        Host.Montage.ApplyMaterialOnHierarchy(Host.Plage.transform, 0, Material("Custom/Multiply"), 1);
        Assert.Same(PC.ShaderFullMaterial, liner.material.shader);
        liner.material = bundle.LoadAsset<Material>("liner_sand");
        Host.Plage.name = "muret";
        Host.Montage.ApplyMaterialOnHierarchy(Host.Plage.transform, 0, Material("Standard"), 1);
        Assert.Same(PC.ShaderFullMaterial, liner.material.shader);
    }

    [Fact]
    public void SurfaceKeepsItsUvRotationInTheSurfaceLibrary()
    {
        // Outside the surface library, the applied material keeps its own _UVRotation of 0. Inside
        // the library, the material asset takes the renderer's 90.
        Host.Plage.name = "surface";
        Plage.material.SetFloat("_UVRotation", 90);
        var surface = Material("Zalnorel/Zalnorel_Fullmaterial");
        surface.SetFloat("_UVRotation", 0);
        Host.Montage.ApplyMaterialOnHierarchy(Host.Plage.transform, 0, surface, 1);
        Assert.Equal(0, surface.GetFloat("_UVRotation"));
        Plage.material = Material("Standard");
        Plage.material.SetFloat("_UVRotation", 90);
        Host.Pool.GetComponent<ObjData>().ObjectModel = ModelOf("OS3D_DESIGNER_SURFACE");
        Host.Montage.ApplyMaterialOnHierarchy(Host.Plage.transform, 0, surface, 1);
        Assert.Equal(90, surface.GetFloat("_UVRotation"));
    }

    [Fact]
    public void LightmapGoesOnFullMaterialsOnly()
    {
        // Only the full-material liner gets the lightmap and an intensity of 0.5. The plage's
        // material has no _Lightmap property at all.
        var liner = AddRenderer("liner", "Zalnorel/Zalnorel_Fullmaterial").material;
        var lightmap = new Texture2D();
        Host.Montage.ApplyLightmapOnHierarchy(Host.Pool.transform, lightmap);
        Assert.Same(lightmap, liner.GetTexture("_Lightmap"));
        Assert.Equal(.5f, liner.GetFloat("_Lightmapintensity"));
        Assert.True(liner.HasProperty("_Disablelightmap"));
        Assert.False(Plage.material.HasProperty("_Lightmap"));
    }

    [Fact]
    public void ColourTintsTheHueOrTheColourAndLeavesTransparent()
    {
        // Plage loses its main texture and takes the colour in _Color. The full-material liner,
        // which has no _Color, takes it in _Huetint. Transparent glass keeps its default colour.
        Plage.material.SetTexture("_MainTex", new Texture2D());
        Plage.material.SetColor("_Color", default);
        var liner = AddRenderer("liner", "Zalnorel/Zalnorel_Fullmaterial").material;
        liner.SetColor("_Huetint", default);
        var glass = AddRenderer("glass", "Legacy Shaders/Transparent/Diffuse").material;
        glass.SetColor("_Color", default);
        var blue = new Color(0, 0, 1);
        Host.Montage.ApplyColorOnHierarchy(Host.Pool.transform, blue);
        Assert.Null(Plage.material.mainTexture);
        Assert.Equal(blue, Plage.material.color);
        Assert.Equal(blue, liner.GetColor("_Huetint"));
        Assert.False(liner.HasProperty("_Color"));
        Assert.Equal(default, glass.color);
    }

    private static Material Material(string shader) => new Material(Shader.Find(shader));

    /// <summary>
    /// Each renderer is parented under the pool, so calls on the pool's hierarchy reach it.
    /// </summary>
    private MeshRenderer AddRenderer(string name, string shader)
    {
        var obj = new GameObject(name);
        obj.transform.parent = Host.Pool.transform;
        var meshRenderer = obj.AddComponent<MeshRenderer>();
        meshRenderer.material = Material(shader);
        return meshRenderer;
    }

    /// <summary>
    /// The doubled braces are literal JSON braces. The result is the only object of a one-category
    /// library named after the argument.
    /// </summary>
    private static OSLibObject ModelOf(string library) =>
        JsonConvert.DeserializeObject<OSLib>($"{{'Name':'{library}','Categories':[{{'Objects':[{{}}]}}]}}").GetCategoryList()[0].GetObjectList()[0];
}
