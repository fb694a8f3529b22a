// Endless mode (EndlessControl and its modes), the gameplay modifiers and the challenges.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EndlessTests : World
{

    // Starts the endless arena of a mode as the menu's launcher does: the level chosen, then its scene loaded; its flow
    // control starts the mode after the fade-in.
    static EndlessControl Start(EndlessControl.EndlessMode mode)
    {
        Scenes.Register();
        LevelSetup.PrepereLevels();
        LevelSetup.CurrentLevelInfo = LevelSetup.EndlessLevels.First(l => l.Mode == mode);
        LevelSetup.CurrentGameKills = 0; // as PrepareForLoadingLevel does before each level
        SceneManager.LoadNow(LevelSetup.CurrentLevelInfo.SceneFileName);
        Object.FindObjectOfType<PejAiSpawner>().enabled = false; // the arena's armed enemies would end the run before the test does
        Frames(5);
        return Object.FindObjectOfType<EndlessControl>();
    }

    // n idle enemies appear in the arena, then all are killed at once (the console's killEmAll), each counted as a kill.
    static void Kill(int n)
    {
        for (int i = 0; i < n; i++)
        {
            BriraroAiFactory factory = Scenes.BuildFactory(new Vector3(i - n / 2f, -1.6f, 10f), false, WeaponSelector.Melee);
            factory.Initer.GetComponent<BriraroAiIniter>().AIArchetype = AIArchetypeSelector.Idle;
            factory.Spawn();
        }
        for (int i = 0; i < 900 && !BriraroAiManager.CURRENT.AreAllSpawned(); i++) Frames(1);
        Frames(2);
        BriraroAiManager.CURRENT.KillAllEnemies();
        Frames(1);
    }

    // The death camera's end, as its animation event reports it in an endless arena.
    static APPendlesssummary Died()
    {
        PlayerActions.CURRENT.OnCameraDeathCompleteEndless();
        Frames(1);
        return SHGUI.current.views.OfType<APPendlesssummary>().Single();
    }

    static EndlessInfo.KillInfo Saved()
    {
        SaveManager.Instance.Load();
        return new LevelInfo { UniqueSHName = LevelSetup.CurrentLevelInfo.UniqueSHName, endlessInfo = new EndlessInfo() }.LoadLevelKillInfo();
    }

    [Fact] // J25: standard runs until the player dies; the best score is kept and saved, a worse run shows it
    public void StandardRunEndsOnDeathAndKeepsTheBestScore()
    {
        EndlessControl endless = Start(EndlessControl.EndlessMode.Standard);
        Kill(3);
        Assert.Equal(EndlessControl.EndlessControlState.Game, endless.state);
        Assert.Equal(3, Died().score);
        Assert.Equal(EndlessControl.EndlessControlState.Summary, endless.state);
        Assert.Equal(3, Saved().normalBest);

        Start(EndlessControl.EndlessMode.Standard);
        Kill(1);
        APPendlesssummary summary = Died();
        Assert.Equal(3, summary.oldPersonalBestScore);
        Assert.Equal(3, Saved().normalBest);
    }

    [Fact] // J25: a timed run ends when its time is up, killing the player
    public void TimedRunEndsWhenTheTimeIsUp()
    {
        EndlessControl endless = Start(EndlessControl.EndlessMode.TimedLimited);
        Kill(2);
        Frames(30);
        Assert.Equal(PlayerState.None, PlayerActions.CURRENT.state);
        // The 20 s are game time, which runs while the player walks.
        Input.Press(KeyCode.W);
        for (int i = 0; i < 30 * 60 && PlayerActions.CURRENT.state == PlayerState.None; i++) Frames(1);
        Input.Release(KeyCode.W);
        Assert.InRange(Time.time, 20f, 22f);
        Assert.NotEqual(PlayerState.None, PlayerActions.CURRENT.state);
        Assert.Equal(2, Died().score);
        Assert.Equal(2, Saved().normalBest);
    }

    [Fact] // J25: a race ends at its kill count, even passed by several kills at once, and saves its time as the best
    public void RaceEndsAtItsKillCountAndSavesItsTime()
    {
        EndlessControl endless = Start(EndlessControl.EndlessMode.RaceToKillCount);
        Kill(18);
        Frames(30);
        Assert.False(PlayerActions.CURRENT.IsDead());
        Kill(3);
        Assert.NotEqual(PlayerState.None, PlayerActions.CURRENT.state);
        APPendlesssummary summary = Died();
        Assert.False(summary.failed);
        Assert.True(summary.time > 0f);
        Assert.Equal(summary.time, Saved().raceToKillBestTime);
    }

    [Fact] // J26: modifiers load from the save by field name; a challenge switches on only its own
    public void ModifiersLoadByFieldNameAndAChallengeSetsItsOwn()
    {
        SaveManager.Instance.SetValue("KatanaOnly", true);
        SaveManager.Instance.Save();
        SaveManager.Instance.Load();
        var mods = new GameObject("mods").AddComponent<GameplayModifiers>();
        Frames(1);
        Assert.True(mods.KatanaOnly);
        Assert.False(mods.Doge);

        GameplayModifiers.CurrentChallenge = new ChallengeInfo { ModFields = { new ModInfo { Mod = typeof(GameplayModifiers).GetField("Doge") } } };
        mods = new GameObject("mods").AddComponent<GameplayModifiers>();
        Frames(1);
        GameplayModifiers.ResetChallenge();
        Assert.True(mods.Doge);
        Assert.False(mods.KatanaOnly);
    }

    [Fact] // J26: challenge progress counts the eligible levels and those won under the challenge (their saved time for it)
    public void ChallengeProgressCountsSavedLevelTimes()
    {
        LevelSetup.PrepereLevels();
        var challenge = new ChallengeInfo { ID = 1 };
        challenge.GetChallengeProgress(out int total, out int finished);
        Assert.Equal(LevelSetup.Levels.Count(l => !l.IsIntermission && !l.IgnoreInChallenges), total);
        Assert.Equal(0, finished);
        LevelInfo level = LevelSetup.Levels.First(l => !l.IsIntermission);
        GameplayModifiers.CurrentChallenge = challenge;
        LevelSetup.CurrentLevelInfo = level;
        new GameObject("flow").AddComponent<LevelFlowControl>().KillemAllWaiter(); // no enemy left: the level is won
        challenge.GetChallengeProgress(out total, out finished);
        Assert.Equal(1, finished);
    }

    [Fact] // J26: the REAL TIME challenge counts the story levels with a par time for it, and a level won within its par
    public void RealTimeChallengeCountsLevelsWonWithinTheirPar()
    {
        LevelSetup.Levels.Clear(); // read again after the challenges, as the menu's LevelSetup reads them
        Scenes.Register();
        SceneManager.LoadNow("SHMenu");
        ChallengeInfo challenge = GameplayModifiers.AllChallenges.Single(c => c.Name == "REAL TIME");
        challenge.GetChallengeProgress(out int total, out int finished);
        Assert.Equal(LevelSetup.Levels.Count(l => !l.IsIntermission), total);
        GameplayModifiers.CurrentChallenge = challenge;
        LevelSetup.CurrentLevelInfo = LevelSetup.Levels.First(l => !l.IsIntermission);
        new GameObject("flow").AddComponent<LevelFlowControl>().KillemAllWaiter();
        challenge.GetChallengeProgress(out total, out finished);
        Assert.Equal(1, finished);
    }
}
