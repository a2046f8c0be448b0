using OneShot.Managers;
using UnityEngine;
using Xunit;

public class MontageTests : SceneTest
{
    [Fact]
    public void AwakeLogsEachMissingSceneNode()
    {
        Host.Dispose();
        var managers = new GameObject("Managers");
        var log = Capture(() => managers.AddComponent<MontageManager>());
        Object.Destroy(managers);
        MontageManager.Instance = null;
        Assert.Contains("_objMainNode name changed", log);
        Assert.Contains("CamPivot name changed", log);
        Assert.Contains("_objLightEffects name changed", log);
    }
}
