/*
 * Tests the exit flow: Application.Quit first shows the confirm-cancel modal, which logs "title:
 * message" from the MainMenu table, and quitting fires only after Confirm.
 */
using OneShot.Managers;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using Xunit;
using Localize.Core;

public class ExitTests : SceneTest
{
    private int _quits;

    /// <summary>
    /// xUnit builds one instance per test, so each test counts its own quits; Dispose unsubscribes.
    /// </summary>
    public ExitTests() => Application.quitting += Quitting;

    public override void Dispose()
    {
        Application.quitting -= Quitting;
        base.Dispose();
    }

    private void Quitting() => _quits++;

    [Fact]
    public void OutsideTheMontageQuittingAsksFirstAndConfirmQuits()
    {
        SceneManager.LoadScene("MainMenu");
        var log = Capture(Application.Quit);
        Assert.Contains("Exit: Are you sure you want to quit OneShot?", log);
        Assert.True(GameManager.Instance.InExitRequest);
        // Zero means a wantsToQuit handler answered false.
        Assert.Equal(0, _quits);
        Host.Modals.Confirm();
        Assert.Equal(1, _quits);
        Assert.Equal("Missing", new LocalizedStringTable("MainMenu").TryGetLocalizedValue("Missing"));
    }

    [Fact]
    public void CancelClearsTheRequestAndNothingQuits()
    {
        SceneManager.LoadScene("MainMenu");
        Application.Quit();
        Host.Modals.Cancel();
        Assert.False(GameManager.Instance.InExitRequest);
        // Even after Cancel, a second Quit still fires no quitting.
        Application.Quit();
        Assert.Equal(0, _quits);
    }

    [Fact]
    public void InTheMontageTheRightMenuAsksFirst()
    {
        Assert.Equal(AppState.Montage, GameManager.Instance.appState);
        var log = Capture(Application.Quit);
        Assert.Contains("Exit: Are you sure you want to quit OneShot?", log);
        Assert.Equal(0, _quits);
        Host.Modals.Confirm();
        Assert.Equal(1, _quits);
    }

    [Fact]
    public void DisabledItNoLongerHoldsTheApplication()
    {
        // Destroy with no delay removes the object and calls OnDisable on its behaviours, so
        // nothing holds Quit back.
        Object.Destroy(Host.Managers);
        Application.Quit();
        Assert.Equal(1, _quits);
    }
}
