/*
 * Runs the montage manager's public calls one after another on a Host scene and prints the state
 * each one leaves, reading it back from the scene, the avatar, the grid and the pool's renderer.
 * The Host is disposed when Main returns, after the closing confirmation. The three helpers only
 * read: PrintTree walks the library items, Children names direct child objects, PrintMaterial
 * describes the pool's first material.
 */
using System;
using System.Linq;
using OneShot.Managers;
using OneShot.UI.Montage;
using UnityEngine;
using Zalnorel.Core;
using Zalnorel.Global;

/// <summary>
/// Starts the montage on a library, then makes each call of its buttons once and prints what it changed
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Without an argument the library path is relative to the working directory.
        using var host = new Host(args.Length > 0 ? args[0] : "example/library.json");
        var montage = host.Montage;
        PrintTree(host.Library);
        // The language id is stored under LanguageId before the reload, so the second tree can be
        // compared with the first.
        PlayerPrefs.SetString(StaticStrings.languageSaveId, "fr");
        host.Library.ReloadLibraryItems();
        PrintTree(host.Library);
        // library stays null until something calls setLibrary, in which case this line throws.
        Console.WriteLine($"MontageController.om library: {MontageController.om.library.Name}");

        PC.objObjInteraction.SetSelected(host.AvatarObject, false);
        montage.DisplayAvatar = false;
        // Find only returns objects active in the hierarchy, so the first value tells whether the
        // model child is still active.
        Console.WriteLine($"DisplayAvatar = false: model shown {GameObject.Find("model") != null}, locked {Avatar.Locked}, selected {PC.objObjInteraction.SelectedObject?.name ?? "none"}");
        montage.DisplayAvatar = true;
        Console.WriteLine($"DisplayAvatar = true: shown {montage.DisplayAvatar}, locked {Avatar.Locked}; GetAvatar: {montage.GetAvatar().name}");
        montage.HideAvatarAndGrid();
        Console.WriteLine($"HideAvatarAndGrid: avatar shown {montage.DisplayAvatar}, grid shown {host.Grid.activeSelf}");

        PC.objObjInteraction.SetSelected(host.Pool, false);
        montage.PlayDestroyParticles();
        // Instantiate names a copy after its original plus (Clone); if no such copy is active,
        // Find gives null and this line throws.
        Console.WriteLine($"PlayDestroyParticles: {GameObject.Find("DestroyParticles(Clone)").transform.position}");
        montage.PlaySpawnParticles(host.Pool.transform);
        Console.WriteLine($"PlaySpawnParticles: {GameObject.Find("SpawnParticles(Clone)").transform.position}");
        montage.UnlinkMainNodeChildren();
        Console.WriteLine($"UnlinkMainNodeChildren: camPivot holds {Children(host.CamPivot)}");
        montage.LinkMainNodeChildren();
        Console.WriteLine($"LinkMainNodeChildren: camPivot holds {Children(host.CamPivot)}, MainNode holds {Children(host.MainNode)}, lightEffects under {host.LightEffects.transform.parent.name}");

        var plage = host.Plage.transform;
        var look = new OSLibTexture { FilePath = "tile_blue", FilePath2 = "tile_blue" };
        // Each call is followed by a print of the renderer's material; an unnamed material, such
        // as the one the Host made, shows as scene material, and a scale never set shows as 1.
        montage.StartCORApplyTexture(plage, 0, look, host.OsLib);
        PrintMaterial("StartCORApplyTexture", host);
        montage.StartCORApplyTexture2(plage, 0, look, host.OsLib);
        PrintMaterial("StartCORApplyTexture2", host);
        var material = new OSLibMaterial { FilePath = "liner_sand", FilePath2 = "liner_sand", Scale = 2 };
        montage.StartCORApplyMaterial(plage, 0, material, host.OsLib);
        PrintMaterial("StartCORApplyMaterial", host);
        montage.StartCORApplyMaterial(plage, 0, "liner_sand", host.OsLib);
        PrintMaterial("StartCORApplyMaterial by name", host);
        montage.StartCORApplyMaterial2(plage, 0, material, host.OsLib);
        PrintMaterial("StartCORApplyMaterial2", host);
        montage.ApplyLightmapOnHierarchy(plage, new Texture2D { name = "lightmap_pool" });
        // The material is read once, so the color print reads this same object even if a later
        // call puts another on the renderer; an unset float reads 0.
        var applied = host.Plage.GetComponent<MeshRenderer>().material;
        Console.WriteLine($"ApplyLightmapOnHierarchy: _Lightmap {applied.GetTexture("_Lightmap").name}, intensity {applied.GetFloat("_Lightmapintensity")}");
        montage.ApplyColorOnHierarchy(plage, new Color(0.2f, 0.6f, 0.9f));
        Console.WriteLine($"ApplyColorOnHierarchy: _Huetint {applied.GetColor("_Huetint")}, texture {applied.mainTexture?.name ?? "none"}");

        UsefullEvents.NewMontage?.Invoke();
        // The handler is added before quitting, so the line appears only if no wantsToQuit handler
        // refuses.
        Application.quitting += () => Console.WriteLine("Application quit");
        Application.Quit();
        Console.WriteLine($"Window closed: InExitRequest {GameManager.Instance.InExitRequest}, modal shown; pressing confirm");
        // Confirm clears both stored actions before running the confirm one, so pressing it twice
        // runs it once.
        host.Modals.Confirm();
    }

    private static void PrintTree(ObjLibManager library)
    {
        foreach (var root in library.libRootItems)
        {
            Console.WriteLine($"{root.Name} [{root.IconLabel}]");
            foreach (var sub in root.SubItems)
            {
                Console.WriteLine($"  {sub.Name}/");
                sub.ObjItems.ForEach(item => Console.WriteLine($"    {item.Name} ({item.ListObjects.Count} objects)"));
            }
            root.ObjItems.ForEach(item => Console.WriteLine($"  {item.Name} ({item.ListObjects.Count} objects)"));
        }
    }

    private static string Children(GameObject obj)
    {
        var names = string.Join(", ", obj.transform.Cast<Transform>().Select(t => t.name));
        // Only direct children are enumerated; an object with none gives nothing.
        return names.Length > 0 ? names : "nothing";
    }

    private static void PrintMaterial(string call, Host host)
    {
        var material = host.Plage.GetComponent<MeshRenderer>().material;
        Console.WriteLine($"{call}: {material.name ?? "scene material"}, shader {material.shader.name}, texture {material.mainTexture?.name ?? "none"}, scale {material.GetTextureScale("_MainTex").x}");
    }
}
