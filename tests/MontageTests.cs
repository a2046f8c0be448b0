/*
 * Tests MontageManager's scene handling: Awake's checks for scene nodes, Start's reset of the
 * static frame-rate state, hiding the avatar and grid, placing particle clones, and moving the
 * main node's children under the camera pivot and back. Several values are static (the manager
 * instance, the avatar lock, the frame-rate fields), so tests reset them when they change them.
 * Clones gathers the positions of spawned particles and removes the clones, so later searches
 * start empty.
 */
using System.Collections.Generic;
using System.Linq;
using OneShot.Managers;
using OneShot.UI.Montage;
using UnityEngine;
using Xunit;
using Zalnorel.Global;
using Avatar = OneShot.UI.Montage.Avatar;

public class MontageTests : SceneTest
{
    [Fact]
    public void AwakeLogsEachMissingSceneNode()
    {
        // Disposing the host removes the scene nodes, so Awake on a bare Managers object logs one
        // line per node it cannot find.
        Host.Dispose();
        var managers = new GameObject("Managers");
        var log = Capture(() => managers.AddComponent<MontageManager>());
        Object.Destroy(managers);
        // The static instance is cleared so it does not keep pointing at the destroyed manager.
        MontageManager.Instance = null;
        Assert.Contains("_objMainNode name changed", log);
        Assert.Contains("CamPivot name changed", log);
        Assert.Contains("_objLightEffects name changed", log);
    }

    [Fact]
    public void StartResetsTheFrameRateWarningAndTheFirstManagerStaysInstance()
    {
        // A second manager's Start resets the static warning and counter (12 back to 0), but
        // Instance stays the host's first manager.
        ObjInstanciation.FrameRateWarning = true;
        ObjInstanciation.CounterFrameRate = 12;
        Host.Managers.AddComponent<MontageManager>();
        Assert.False(ObjInstanciation.FrameRateWarning);
        Assert.Equal(0, ObjInstanciation.CounterFrameRate);
        Assert.Same(Host.Montage, MontageManager.Instance);
    }

    [Fact]
    public void HidingTheAvatarLocksItAndDropsItFromTheSelection()
    {
        var montage = Host.Montage;
        // The avatar is selected first, so hiding it must clear the selection. GetAvatar still
        // returns the hidden component.
        PC.objObjInteraction.SetSelected(Host.AvatarObject, false);
        montage.DisplayAvatar = false;
        Assert.Null(GameObject.Find("model"));
        Assert.True(Avatar.Locked);
        Assert.Null(PC.objObjInteraction.SelectedObject);
        Assert.Same(Host.AvatarObject.GetComponent<Avatar>(), montage.GetAvatar());
        montage.DisplayAvatar = true;
        Assert.True(montage.DisplayAvatar);
        Assert.NotNull(GameObject.Find("model"));
        Assert.False(Avatar.Locked);
    }

    [Fact]
    public void HideAvatarAndGridKeepsAnotherSelection()
    {
        PC.objObjInteraction.SetSelected(Host.Pool, false);
        Host.Montage.HideAvatarAndGrid();
        // Locked is static, so the test unlocks the avatar again after HideAvatarAndGrid.
        Avatar.Locked = false;
        Assert.False(Host.Montage.DisplayAvatar);
        Assert.False(Host.Grid.activeSelf);
        Assert.Same(Host.Pool, PC.objObjInteraction.SelectedObject);
    }

    [Fact]
    public void ParticlesPlayAboveTheSelectedObjectAndTheSpawnedOne()
    {
        // The destroy clone appears 4 units above the selected pool, at (1,4,2). The spawn clone
        // for the plage is expected at (0,2,0).
        Host.Pool.transform.position = new Vector3(1, 0, 2);
        PC.objObjInteraction.SetSelected(Host.Pool, false);
        Host.Montage.PlayDestroyParticles();
        Host.Montage.PlaySpawnParticles(Host.Plage.transform);
        Assert.Equal(new[] { new Vector3(1, 4, 2) }, Clones("DestroyParticles(Clone)"));
        Assert.Equal(new[] { new Vector3(0, 2, 0) }, Clones("SpawnParticles(Clone)"));
    }

    [Fact]
    public void DestroyParticlesPlayAboveFiveOfASelectionAndNoneWithoutPrefab()
    {
        // Seven lights are selected at x 0 to 6, but clones appear only above the first five, at
        // height 4.
        for (var i = 0; i < 7; i++)
        {
            var light = new GameObject("light");
            light.transform.parent = Host.Pool.transform;
            light.transform.position = new Vector3(i, 0, 0);
            PC.objObjInteraction.SetSelected(light, true);
        }
        Host.Montage.PlayDestroyParticles();
        Assert.Equal(Enumerable.Range(0, 5).Select(i => new Vector3(i, 4, 0)), Clones("DestroyParticles(Clone)"));
        // With the prefab field cleared, PlayDestroyParticles spawns nothing.
        Inspector.Set(Host.Montage, "destroyParticlesPrefab", null);
        Host.Montage.PlayDestroyParticles();
        Assert.Empty(Clones("DestroyParticles(Clone)"));
    }

    [Fact]
    public void UnlinkMovesTheSceneUnderTheCameraPivotOnceAndLinkMovesItBackOnce()
    {
        var montage = Host.Montage;
        // The first unlink moves terrain, house and lightEffects under the pivot. A second unlink
        // does not move the later fence.
        montage.UnlinkMainNodeChildren();
        Assert.Equal(new[] { "terrain", "house", "lightEffects" }, Names(Host.CamPivot));
        new GameObject("fence").transform.parent = Host.MainNode.transform;
        montage.UnlinkMainNodeChildren();
        Assert.Equal(new[] { "fence" }, Names(Host.MainNode));
        // Linking returns terrain and house after fence but puts lightEffects under the
        // environment. A second link leaves lightEffects under the pivot once it is moved back
        // there.
        montage.LinkMainNodeChildren();
        Assert.Equal(new[] { "fence", "terrain", "house" }, Names(Host.MainNode));
        Assert.Same(Host.Environment.transform, Host.LightEffects.transform.parent);
        Host.LightEffects.transform.parent = Host.CamPivot.transform;
        montage.LinkMainNodeChildren();
        Assert.Equal(new[] { "lightEffects" }, Names(Host.CamPivot));
    }

    private static IEnumerable<string> Names(GameObject obj) => obj.transform.Cast<Transform>().Select(t => t.name);

    /// <summary>
    /// Positions of the clones of that name, destroyed
    /// </summary>
    private static List<Vector3> Clones(string name)
    {
        var positions = new List<Vector3>();
        // The loop relies on each destroyed clone no longer being found; otherwise it would never
        // end.
        for (var clone = GameObject.Find(name); clone != null; clone = GameObject.Find(name))
        {
            positions.Add(clone.transform.position);
            Object.Destroy(clone);
        }
        return positions;
    }
}
