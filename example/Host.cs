/*
 * Builds a small scene of named GameObjects, wires components onto it, reads a library from JSON
 * and loads the Montage scene, all inside the constructor. Field initializers create the root
 * objects before the constructor body runs, so every object exists before any component is added.
 * Managers get their referenced fields only after AddComponent has already run their Awake,
 * OnEnable and Start. Dispose destroys the roots and clears static state that outlives them.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using OneShot.Managers;
using OneShot.UI;
using OneShot.UI.Montage;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zalnorel.Global;
using Avatar = OneShot.UI.Montage.Avatar;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part, what Unity and the Montage scene file would do: builds the scene that the managers
/// look up, adds the managers, sets their inspector fields, loads the library and the Montage scene
/// </summary>
public sealed class Host : IDisposable
{
    public readonly GameObject MainNode = new GameObject("MainNode");
    public readonly GameObject CamPivot = new GameObject("camPivot");
    public readonly GameObject Environment = new GameObject("environment");
    public readonly GameObject LightEffects = new GameObject("lightEffects");
    public readonly GameObject AvatarObject = new GameObject("_avatar");
    public readonly GameObject Grid = new GameObject("grid");
    public readonly GameObject DestroyParticles = new GameObject("DestroyParticles");
    public readonly GameObject SpawnParticles = new GameObject("SpawnParticles");
    public readonly GameObject Canvas = new GameObject("CanvasMontage");
    public readonly GameObject Pool = new GameObject("pool_rect_8x4");
    public readonly GameObject Plage = new GameObject("plage");
    public readonly GameObject Managers = new GameObject("Managers");
    public readonly ModalsManager Modals;
    public readonly ObjLibManager Library;
    public readonly MontageManager Montage;
    public readonly OSLib OsLib;

    public Host(string libraryPath)
    {
        // terrain and house are kept in no field: only MainNode reaches them, and they are
        // destroyed with it.
        new GameObject("terrain").transform.parent = MainNode.transform;
        new GameObject("house").transform.parent = MainNode.transform;
        LightEffects.transform.parent = Environment.transform;
        new GameObject("model").transform.parent = AvatarObject.transform;
        AvatarObject.AddComponent<Avatar>();
        Plage.transform.parent = Pool.transform;
        // Setting _MainTex to null makes that property exist, since the mainTexture setter only
        // writes a property that HasProperty already finds.
        var material = new Material(Shader.Find("Legacy Shaders/Diffuse"));
        material.SetTexture("_MainTex", null);
        Plage.AddComponent<MeshRenderer>().material = material;
        // Inspector.Set finds the field by its exact name, private included; a renamed field gives
        // a null FieldInfo and throws.
        Inspector.Set(Canvas.AddComponent<CanvasMontage>(), "rightMenuHolderMontage", Canvas.AddComponent<RightMenuHolderMontage>());

        Managers.AddComponent<GameManager>();
        Modals = Managers.AddComponent<ModalsManager>();
        Library = Managers.AddComponent<ObjLibManager>();
        Montage = Managers.AddComponent<MontageManager>();
        Managers.AddComponent<StandaloneExitManager>();
        Inspector.Set(Montage, "canvasMontage", Canvas.GetComponent<CanvasMontage>());
        Inspector.Set(Montage, "destroyParticlesPrefab", DestroyParticles);
        Inspector.Set(Montage, "spawnParticlesPrefab", SpawnParticles);
        Montage.gridControl = Grid.AddComponent<GridControl>();

        OsLib = JsonConvert.DeserializeObject<OSLib>(File.ReadAllText(libraryPath));
        Library.SaveOsLibrary(OsLib);
        // Only top-level categories are searched; First throws InvalidOperationException when none
        // of them holds an object, even if a sub-category does.
        Pool.AddComponent<ObjData>().ObjectModel = OsLib.GetCategoryList().First(c => c.GetObjectList().Count > 0).GetObjectList()[0];
        SceneManager.LoadScene(StaticStrings.SceneNames.Montage);
    }

    /// <summary>
    /// Close the scene: destroy what it holds
    /// </summary>
    public void Dispose()
    {
        // LightEffects, Plage and the unnamed children are not listed: removing a parent removes
        // its children, and each behaviour gets OnDisable.
        foreach (var root in new[] { MainNode, CamPivot, Environment, AvatarObject, Grid, DestroyParticles, SpawnParticles, Canvas, Pool, Managers })
        {
            Object.Destroy(root);
        }
        // Static references outlive the destroyed objects; the GameManager and ModalsManager
        // instances are instead replaced by the next Awake.
        MontageManager.Instance = null;
        PC.objObjInteraction.SetSelected(null, false);
    }
}
