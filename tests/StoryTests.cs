using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryTests : World
{
    static int arrivals;

    // Starts a console scene of GameData.xml; the level after it becomes a bare terminal scene counting arrivals.
    static LevelInfo Start(string script)
    {
        Scenes.Register();
        SceneManager.LoadNow("_SEGWAYSTUB" + script);
        Frames(1);
        LevelInfo next = LevelSetup.GetNextLevelInfo();
        SceneManager.Register(next.SceneFileName, () => { arrivals++; new GameObject("arrived").AddComponent<SHGUI>(); });
        return next;
    }

    // Runs frames, pressing Enter now and then, until the named scene is loaded.
    static bool RunUntil(string scene, int seconds)
    {
        for (int i = 0; i < seconds * 30 && SceneManager.GetActiveScene().name != scene; i++)
        {
            if (i % 45 == 0) Input.Press(KeyCode.Return);
            Frames(1);
            Input.Release(KeyCode.Return);
        }
        return SceneManager.GetActiveScene().name == scene;
    }

    static string Screen()
    {
        SHGUI.current.Print();
        return new string(SHGUI.current.printedText);
    }

    [Fact] // J3: a new run's menu starts the story (superhot.exe) at the boot screen, then the splash
    public void BootAndSplashScenesDrawTheirScreensAndQueueTheNextLevel()
    {
        TutorialManager.CURRENT = null; // no scene of an earlier test made one
        Scenes.Register();
        SceneManager.LoadNow(Scenes.First);
        Frames(20);
        Assert.True(RunUntil("_SEGWAYSTUBBootScreen", 10));
        Frames(60);
        Assert.NotEqual("", Screen().Trim());
        Assert.True(RunUntil("_SEGWAYSTUBSplash", 60));
        Frames(150); // the splash's words are TextManager's, over an empty terminal
        Assert.Contains(TextManager.THIS.CurrentWord, new[] { "SUPER", "HOT" });
        Assert.Contains(SHGUI.current.viewQueue, v => v is APPnextlevel);
    }

    [Fact] // J4, J26: winning again the level just before the highest one won keeps the highest, in the story and in a challenge
    public void WinningTheLevelBeforeTheHighestKeepsTheHighest()
    {
        StartFightScene(); // a level's player
        LevelSetup.PrepereLevels();
        System.Collections.Generic.List<LevelInfo> played = null;
        foreach (ChallengeInfo challenge in new[] { null, new ChallengeInfo { ID = 1 } })
        {
            GameplayModifiers.CurrentChallenge = challenge;
            // the levels played in turn: a challenge passes over the intermissions
            played = LevelSetup.Levels.FindAll(l => challenge == null || !l.IsIntermission && !l.IgnoreInChallenges && !l.ExcludeFromChallenges.Contains(1));
            LevelSetup.CurrentLevelInfo = played[3];
            LevelSetup.UnlockNextLevel();
            LevelSetup.CurrentLevelInfo = played[2];
            LevelSetup.UnlockNextLevel();
        }
        Assert.Equal(LevelSetup.Levels[3].UniqueSHName, SaveManager.Instance.GetValue("highestfinishedLevel", null));
        Assert.Equal(played[3].UniqueSHName, GameplayModifiers.ChallengeProgressData[1].HighestFinishedLevelName);
    }

    [Fact] // J4
    public void ConsoleSceneSavesOnDismissAndLoadsTheNextLevel()
    {
        LevelInfo next = Start("EveryoneGetsSomethingDifferent");
        Assert.True(RunUntil(next.SceneFileName, 240));
        Assert.Equal("EveryoneGetsSomethingDifferent", SaveManager.Instance.GetValue("highestfinishedLevel", null));
        Assert.Equal(next.SceneFileName, LevelSetup.CurrentLevelInfo.SceneFileName);
        SaveManager.Instance.RecreateStorage(null); // a new run reads the save back and boots to the menu
        SaveManager.Instance.Load();
        SceneManager.LoadNow(Scenes.First);
        Frames(20);
        Assert.Equal(next.ID, SaveManager.Instance.GetValue("lastPlayedLevel", null));
        int before = arrivals;
        SHGUI.current.AddViewOnTop(new APPplaylast());
        Frames(120);
        Assert.Equal(before + 1, arrivals);
    }

    [Fact] // a script's menu closes on its exploit (superhot.exe), so the script's queue goes on to the next level
    public void ScriptMenusExploitLeadsOnToTheNextLevel()
    {
        LevelInfo next = Start("FinalExam");
        Assert.True(RunUntil(next.SceneFileName, 240));
    }

    [Fact] // J5
    public void ApproachingInterludeRunsItsTimelineToTheNextLevel()
    {
        LevelInfo next = Start("Approaching1");
        Assert.True(RunUntil(next.SceneFileName, 120));
    }

    [Fact]
    public void NextAndPreviousLevelFollowGameData()
    {
        Start("Splash");
        LevelSetup.LoadNextLevel();
        Frames(2);
        Assert.Equal("_SEGWAYSTUBEveryoneGetsSomethingDifferent", SceneManager.GetActiveScene().name);
        Assert.Equal(3, LevelSetup.CurrentLevelInfo.ID);
        LevelSetup.GetPreviousLevel();
        Frames(2);
        Assert.Equal("_SEGWAYSTUBSplash", SceneManager.GetActiveScene().name);
        LevelSetup.CurrentLevelInfo = LevelSetup.Levels[0];
        LevelSetup.GetPreviousLevel();
        Assert.Same(LevelSetup.Levels[LevelSetup.Levels.Count - 1], LevelSetup.CurrentLevelInfo);
    }

    [Fact] // J6
    public void LaunchPlaysTheLevelsIntermissionElseScrambleThenLoads()
    {
        LevelInfo next = Start("Splash");
        Assert.Contains(new APPlaunchlevel(new LevelInfo()).children, v => v.GetType() == typeof(INTERscramble));
        var launch = new APPlaunchlevel(new LevelInfo(next) { interapp = "INTERtunnelsIn" });
        Assert.Contains(launch.children, v => v is INTERtunnelsIn);
        launch = new APPlaunchlevel(new LevelInfo(next) { interapp = "INTERnone" });
        SHGUI.current.AddViewOnTop(launch);
        Frames(3);
        Assert.Equal(next.SceneFileName, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QueuedViewRunsAfterTheOneBeforeIsKilled()
    {
        Start("Splash");
        SHGUI.current.views.ForEach(v => v.KillInstant());
        SHGUI.current.viewQueue.Clear();
        var first = new SHGUIview();
        var second = new SHGUIview();
        SHGUI.current.AddViewToQueue(first);
        SHGUI.current.AddViewToQueue(second);
        Frames(5);
        Assert.Contains(first, SHGUI.current.views);
        Assert.DoesNotContain(second, SHGUI.current.views);
        first.Kill();
        Frames(30);
        Assert.Contains(second, SHGUI.current.views);
    }

    [Fact]
    public void PrompterTypesMarkupInItsColoursAndWaits()
    {
        Start("Splash");
        SHGUI.current.views.ForEach(v => v.KillInstant());
        SHGUI.current.viewQueue.Clear();
        var prompter = new SHGUIprompter(0, 0, 'w');
        SHGUI.current.AddViewOnTop(prompter);
        prompter.SetInput("A^CrB^W4C");
        Frames(20);
        Assert.Equal("AB", Screen().Substring(0, 2));
        Assert.Equal('r', SHGUI.current.printedColor[1]);
        Assert.NotEqual('C', SHGUI.current.printedText[2]);
        Frames(75);
        Assert.Equal('C', Screen()[2]);
    }
}
