// The player (SHInput, TimeControl, PlayerController, CameraLook, PlayerActions, Pause) in a level scene as the host
// builds it (Scenes.BuildPlayer).
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : World
{
    static string StartLevel()
    {
        Scenes.Register();
        const string scene = "BeltatixAddictIntro_P";
        LevelSetup.CurrentLevelInfo = null;
        SceneManager.LoadNow(scene);
        Frames(60);
        InputSystem.SHInputCamera.TurnInput(true);
        return scene;
    }

    // J18/J19: standing still holds time at the minimum, walking runs it at the walking rate (and moves the player),
    // looking around lets a little time through, and the time-scale modifier raises the minimum.
    [Fact]
    public void TimeRunsWhileWalkingOrLookingAndSlowsWhenStill()
    {
        StartLevel();
        Frames(30);
        Assert.Equal(TimeControl.Instance.minTimescale, Time.timeScale, 3);
        Vector3 start = PlayerController.Instance.transform.position;
        Input.Press(KeyCode.W);
        Frames(30);
        Assert.True(Time.timeScale > 0.9f);
        Assert.True(Vector3.Distance(start, PlayerController.Instance.transform.position) > 0.1f);
        Input.Release(KeyCode.W);
        Frames(60);
        Assert.Equal(TimeControl.Instance.minTimescale, Time.timeScale, 3);
        float yaw = PlayerController.Instance.transform.eulerAngles.y;
        Input.SetAxis("Mouse X", 0.2f);
        Frames(5);
        Assert.NotEqual(yaw, PlayerController.Instance.transform.eulerAngles.y, 1);
        Assert.InRange(Time.timeScale, TimeControl.Instance.minTimescale + 0.01f, 0.31f);
        Input.SetAxis("Mouse X", 0f);

        SaveManager.Instance.SetValue("MinimalTimeScaleHighr", true);
        StartLevel();
        Frames(30);
        Assert.Equal(0.03f, Time.timeScale, 3);
    }

    // J22: a death slows time and shows the restart prompt; when the death camera ends, the same level starts again.
    [Fact]
    public void DeathEndsInARestartOfTheSameLevel()
    {
        string scene = StartLevel();
        PlayerActions dying = PlayerActions.CURRENT;
        dying.Kill(dying.transform.position + Vector3.forward);
        Assert.Equal(PlayerState.Dying, dying.state);
        Assert.Equal(0.2f, TimeControl.forcedTimeScale);
        dying.OnCameraDeathComplete();
        Frames(60);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.NotSame(dying, PlayerActions.CURRENT);
        Assert.Equal(PlayerState.None, PlayerActions.CURRENT.state);
    }

    // J22: Esc leaves the level for the piOS menu and saves the level as the last played.
    [Fact]
    public void EscLeavesToTheMenuSavingTheLevel()
    {
        StartLevel();
        Input.Press(KeyCode.Escape);
        Frames(1);
        Input.Release(KeyCode.Escape);
        Assert.Same(LevelSetup.CurrentLevelInfo, SaveManager.Instance.SaveData["lastPlayedLevel"]);
        Frames(90, 0.05f);
        Assert.Equal("SHMenu", SceneManager.GetActiveScene().name);
    }
}
