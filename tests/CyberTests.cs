// The cyberspace levels (AppAsciiGame, the server blocks and eraser, the cyber timelines), in scenes as the host builds
// them (Scenes.BuildCyberScene).
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CyberTests : World
{

    static string Screen() { return new string(SHGUI.current.display); }

    // J29: a cyber text trigger entered by the player puts its prompt over the ASCII view (whose image is blank here)
    // once its delay has run, and is gone after firing.
    [Fact]
    public void TextTriggerPutsItsPromptOnTheAsciiScreen()
    {
        new GameObject("SHGUI").AddComponent<SHGUI>();
        SHGUI.current.AddViewOnTop(new AppAsciiGame());
        var trigger = new GameObject("trigger").AddComponent<CyberTextTrigger>();
        trigger.text = "FOLLOW THE LIGHT";
        trigger.isPrompter = true;
        trigger.delay = 0.5f;
        Engine.Send(trigger.gameObject, "OnTriggerEnter", new GameObject("body") { tag = "Player" }.AddComponent<BoxCollider>());
        Frames(10);
        Assert.DoesNotContain("FOLLOW THE LIGHT", Screen());
        Frames(90);
        Assert.Contains("FOLLOW THE LIGHT", Screen());
        Assert.Contains('▓', Screen());
        Assert.True(trigger == null);
    }

    // J29: the clear-the-server level from its start: holding the skip button erases a cube in each of the four rounds,
    // the tunnels take the player out of the server, and the next level (the scene's next variant) loads.
    [Fact]
    public void ClearedServerLevelGoesOnToTheNextLevel()
    {
        LevelSetup.PrepereLevels();
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoByUniqueSHName("piCyberSpace1_F_0");
        Scenes.Register();
        SceneManager.LoadNow("piCyberSpace1_F");
        Frames(40);
        int before = piCyberSpaceDestructibleBlock.CubeCount;
        Input.Press(KeyCode.Mouse0);
        for (int i = 0; i < 900 && LevelSetup.CurrentLevelInfo.UniqueSHName == "piCyberSpace1_F_0"; i++) Frames(1);
        Assert.True(piCyberSpaceDestructibleBlock.CubeCount <= before - 4);
        Assert.Equal("piCyberSpace1_F_1", LevelSetup.CurrentLevelInfo.UniqueSHName);
    }

    // J29: in the caged level, the roar that follows the shaping screen takes it away.
    [Fact]
    public void CagedLevelsRoarTakesTheShapingScreenAway()
    {
        LevelSetup.PrepereLevels();
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoByUniqueSHName("piCyberSpace1_E_0");
        Scenes.Register();
        SceneManager.LoadNow("piCyberSpace1_E");
        for (int i = 0; i < 9000 && !SHGUI.current.views.Exists(v => v is APProar); i++) // the talk typed and read through
        {
            Input.Type("a");
            if (i % 8 == 0) Input.Press(KeyCode.Return); else Input.Release(KeyCode.Return);
            Frames(1);
        }
        Assert.Contains(SHGUI.current.views, v => v is APProar);
        Assert.DoesNotContain(SHGUI.current.views, v => v is APPshaping2 && !v.fadingOut);
    }

    // J16: a development build's tease level records its screen while its timeline sways the player; F1 plays the
    // recording back over the live screen.
    [Fact]
    public void DevelopmentBuildRecordsTheTeaseLevelAndF1PlaysItBack()
    {
        System.Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", "1");
        Scenes.Register();
        try { SceneManager.LoadNow("piPiramidTease"); }
        finally { System.Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", null); }
        var recorder = Object.FindObjectOfType<TextRecorder>();
        for (int i = 0; i < 1500 && recorder.FileName.Length <= "TunnelsPiPiramidaTease".Length; i++) Frames(1);
        string file = System.IO.Path.Combine(Resources.Root, recorder.FileName + ".txt");
        try
        {
            Assert.True(System.IO.File.Exists(file));
            SHGUI.current.KillAllInstant();
            Input.Press(KeyCode.F1);
            Frames(2);
            Assert.Contains('▓', new string(SHGUI.current.printedText));
        }
        finally { System.IO.File.Delete(file); }
    }
}
