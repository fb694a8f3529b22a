// Playing a level: LevelTimeline's phases through LevelFlowControl, tutorial hints and triggers, TextManager's words and
// the camera effects.
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;
using Xunit;

public class LevelTests : World
{

    // J30: the words of a quick display come one after another, each for its duration, and then the overlay is clean.
    [Fact]
    public void DisplayQuickShowsItsWordsInOrderForTheirDurations()
    {
        TextManager.DisplayQuick("ONE|TWO", 0.5f);
        Assert.Equal("ONE", TextManager.THIS.CurrentWord);
        Frames(9, 0.05f);
        Assert.Equal("ONE", TextManager.THIS.CurrentWord);
        Frames(1, 0.05f);
        Assert.Equal("TWO", TextManager.THIS.CurrentWord);
        Frames(10, 0.05f);
        Assert.True(TextManager.THIS.IsClean());
    }

    // J30: a camera effect moves the camera while it plays; reset puts it back where it started.
    [Fact]
    public void CameraEffectPlayedThenResetReturnsToItsStart()
    {
        var roll = new GameObject("camera").AddComponent<CameraEffectRoll>();
        roll.CameraTransform = roll.transform;
        CameraEffectsInterpolator effect = CameraEffectsManager.Instance["BeltatixFallIn"];
        effect.Reset();
        Frames(1);
        float start = roll.transform.localEulerAngles.z;
        effect.Play();
        Frames(30);
        Assert.Equal(0.25f, roll.Value, 2);
        Assert.NotEqual(start, roll.transform.localEulerAngles.z, 1);
        effect.Reset();
        Frames(1);
        Assert.Equal(start, roll.transform.localEulerAngles.z, 3);
        Assert.Equal(InterpolatorState.Stopped, effect.State);
    }

    // A level scene as the host builds it, with this test's timeline on its flow control.
    static LevelTestsFlowControl StartLevel(bool phaseRules = false)
    {
        LevelTestsFlowControl.PhaseRules = phaseRules;
        LevelSetup.CurrentLevelInfo = null; // LevelSetup finds the level by its scene
        Scenes.Register();
        SceneManager.LoadNow("LevelTests");
        var flow = new GameObject("LevelFlowControl").AddComponent<LevelFlowControl>();
        return flow.gameObject.AddComponent<LevelTestsFlowControl>();
    }

    // J17, J27: the timeline passes its text, wait, enemy-count and kill-all phases; the won level plays its replay and
    // holds the next level from GameData until Return.
    [Fact]
    public void TimelineRunsThroughItsPhasesToTheNextLevel()
    {
        LevelTestsFlowControl timeline = StartLevel();
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Frames(15);
        Assert.Equal("GO", TextManager.THIS.CurrentWord);
        for (int i = 0; i < 900 && !SHReplays.SHReplaysManager.Instance.Playback; i++) Frames(1);
        Frames(30);
        Assert.True(SHReplays.SHReplaysManager.Instance.Playback);
        Assert.Equal("LevelTests", SceneManager.GetActiveScene().name);
        Input.Press(KeyCode.Return); // the won level's replay plays until the player continues
        for (int i = 0; i < 900 && SceneManager.GetActiveScene().name == "LevelTests"; i++) Frames(1);
        Assert.Equal(next, SceneManager.GetActiveScene().name);
    }

    // J17: a story level's scene holds what its timeline names: the pistol it gives and the enemies it spawns (counted at
    // once; the donut alleys' spawners from when they are switched on); shooting them ends the level and the next one loads.
    [Theory]
    [InlineData("BeltatixAddictIntro_P", "_SEGWAYSTUBASCIIMusicVideo")]
    [InlineData("BeltatixDonutAlley", "_SEGWAYSTUBApproaching3")]
    [InlineData("ZenrorenDonutAlley", "barAlpha")]
    public void StoryLevelSpawnsItsEnemiesAndEndsWhenTheyDie(string level, string next)
    {
        Scenes.Register();
        SceneManager.LoadNow(level);
        MainDebug.godmodeActive = true; // the enemies shoot back: the player outlives them
        Input.Press(KeyCode.W);
        int most = 0;
        for (int i = 0; i < 900 && SceneManager.GetActiveScene().name == level; i++)
        {
            int count = BriraroAiManager.CURRENT.GetEnemyCountWithSpawners();
            Assert.False(count > 0 && PlayerActions.CURRENT.state == PlayerState.LevelWin); // won only when they are dead
            most = System.Math.Max(most, count);
            KeyCode key = SHReplays.SHReplaysManager.Instance.Playback ? KeyCode.Return : KeyCode.Mouse0;
            BriraroAiController aim = BriraroAiManager.CURRENT.controllers.Find(c => c != null && !c.IsDead);
            if (aim != null) PlayerActions.CURRENT.transform.rotation = Quaternion.LookRotation(Vector3.Scale(aim.transform.position - PlayerActions.CURRENT.transform.position, new Vector3(1f, 0f, 1f))); // the player faces an enemy
            if (i % 30 == 0 && (count > 0 || key == KeyCode.Return)) Input.Press(key); else Input.Release(key);
            Frames(1);
        }
        Assert.Equal(2, most);
        Assert.Equal(next, SceneManager.GetActiveScene().name);
        if (next.StartsWith("_SEGWAY")) Assert.Null(GameObject.Find("_Camera")); // the camera the won level's replay held went with the level: the next has its own
    }

    // J17: an enemy that a spawner spawns faces the player and fights: a player who steps to and fro where he starts is shot.
    [Fact]
    public void SpawnedEnemyShootsAPlayerWhoStaysPut()
    {
        Scenes.Register();
        SceneManager.LoadNow("BeltatixDonutAlley");
        PlayerActions player = PlayerActions.CURRENT;
        for (int i = 0; i < 1800 && player.state != PlayerState.Dead; i++)
        {
            Input.Release(i / 15 % 2 == 0 ? KeyCode.S : KeyCode.W);
            Input.Press(i / 15 % 2 == 0 ? KeyCode.W : KeyCode.S); // time moves as he moves
            Frames(1);
        }
        Assert.Equal(PlayerState.Dead, player.state);
    }

    // J17/J22: the player dying as the last enemy falls loses the level: no win over his death, and the level starts again.
    [Fact]
    public void DyingPlayerLosesTheLevelThoughNoEnemyIsLeft()
    {
        StartLevel();
        Frames(15);
        PlayerActions player = PlayerActions.CURRENT;
        player.Kill(player.transform.position + Vector3.forward);
        bool won = false;
        for (int i = 0; i < 900 && PlayerActions.CURRENT == player; i++) { won |= player.state == PlayerState.LevelWin; Frames(1); }
        Assert.False(won);
        Assert.NotSame(player, PlayerActions.CURRENT);
    }

    // J30: with both speedrun timers chosen in piOS, the level's timers run while the player plays and stand still from the win.
    [Fact]
    public void SpeedrunTimersRunWhilePlayingAndFreezeOnTheWin()
    {
        ConfigurationManager.Instance.Config.speedrun_timer = 3;
        StartLevel();
        var timers = Object.FindObjectOfType<SpeedrunTimers>();
        System.Func<string> shown = () => timers.SpeedrunTimerRT.text + " " + timers.SpeedrunTimerVT.text;
        Frames(15);
        string early = shown();
        Assert.Matches(@"^RT:00:00\.\d{3} VT:00:00\.\d{3}$", early);
        for (int i = 0; i < 900 && PlayerActions.CURRENT.state != PlayerState.LevelWin; i++) Frames(1);
        string won = shown();
        Assert.NotEqual(early, won);
        Frames(30);
        Assert.Equal(won, shown());
    }

    // J17: a delayed phase idles, then measures its duration from its start (1 s delay + 1 s lasts 3 s); an end
    // condition replaces the duration.
    [Fact]
    public void PhaseDelaysDurationsAndEndConditions()
    {
        LevelTestsFlowControl timeline = StartLevel(true);
        Frames(14);
        int first = timeline.Phase;
        Frames(20, 0.05f);
        Assert.Equal(first, timeline.Phase);
        Frames(45, 0.05f);
        Assert.Equal(first + 1, timeline.Phase);
        Frames(20, 0.05f);
        Assert.Equal(first + 1, timeline.Phase);
        LevelTestsFlowControl.Open = true;
        Frames(1);
        Assert.Equal(first + 2, timeline.Phase);
    }

    // J24: a tutorial hint stays on the subtitle line until the player knowledge it asks for is set.
    [Fact]
    public void TutorialHintShownUntilPlayerKnowledgeIsSet()
    {
        StartLevel();
        Frames(12);
        LevelFlowControl.Instance.RequestTutorialMessage("MOVE_TUTORIAL_INPUT", "walking", 0f);
        Frames(30);
        Assert.Equal("MOVE_TUTORIAL_INPUT".T(), TextManager.THIS.Subtitle);
        TutorialManager.CURRENT.SetPlayerKnowledge("walking");
        Frames(150);
        Assert.Equal("", TextManager.THIS.Subtitle);
    }

    // J24: a text trigger the player stands in shows its words and is gone; a checker added to a trigger the player
    // already stands in counts the player.
    [Fact]
    public void TextTriggerEnteredByThePlayer()
    {
        StartLevel();
        var text = new GameObject("text");
        text.AddComponent<BoxCollider>().isTrigger = true;
        text.AddComponent<TextTrigger>().words = new[] { new OverlayWord("HERE", 10f) };
        var zone = new GameObject("zone");
        zone.AddComponent<BoxCollider>().isTrigger = true;
        Frames(150); // a physics step at the slowest time
        Assert.Equal("HERE", TextManager.THIS.CurrentWord);
        Assert.True(text == null);
        var checker = zone.AddComponent<LevelTimelineTriggerChecker>();
        checker.WatchedTag = "Player";
        Frames(150);
        Assert.True(checker.ObjectHasEntered);
    }

    // J17/J24/J30: the bar holds its three enemies (the unarmed guy in the back, then the second wave); walking in fades its
    // music in, and the overlay trigger puts its words on screen through the overlay queue.
    [Fact]
    public void BarHoldsThreeEnemiesAndItsWayInFadesTheMusicAndShowsTheOverlay()
    {
        Scenes.Register();
        SceneManager.LoadNow("BeltatixDesperadosBar_P");
        TimeControl.forcedTimeScale = 1f; // time at full speed though the player stands still
        for (int i = 0; i < 600 && BriraroAiManager.CURRENT.GetCurrentEnemyCount() < 3; i++) Frames(1);
        Frames(10);
        Assert.Equal(3, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
        Assert.Single(Object.FindObjectsOfType<BriraroAiController>(), e => e.weapon is MeleePejAiWeapon); // the guy comes with his fists
        GameObject.FindWithTag("Player").transform.position = new Vector3(0f, 0f, 5f);
        Frames(30);
        Assert.Equal(1f, GameObject.Find("BarMusic").GetComponent<AudioSource>().volume);
        GameObject.FindWithTag("Player").transform.position = new Vector3(0f, 0f, 6f);
        Frames(15);
        Assert.Contains(Object.FindObjectsOfType<GUIText>(), t => t.text == "DESPERADOS" && t.color.a > 0f);
    }

    // J17, J21: the enemy groups that each timeline spawns hold enemies that come (the hospital's once the player is at its
    // trigger), and the level is not won while they stand; the cage's second wave is there from the start, heard of by
    // its timeline's Awake.
    [Theory]
    [InlineData("BeltatixSurrenderOrDie_Van_P", "van", "police")]
    [InlineData("CageFight")]
    [InlineData("TowerBorder", "SecondPhase")]
    [InlineData("newMatrixLobbyNormal", "SecondPhase")]
    [InlineData("newStaircaseNormal", "SecondPhase", "ThirdPhase")]
    [InlineData("BeltatixTraitorElevator_P", "BetterSecurity")]
    [InlineData("BeltatixTraitorHospital_P", "Security", "Security2")]
    [InlineData("TrainFight", "Conductor")]
    public void TimelinesEnemiesComeAndHoldTheWin(string level, params string[] spawned)
    {
        Scenes.Register();
        LevelSetup.PrepereLevels();
        LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoByUniqueSHName(level);
        SceneManager.LoadNow(LevelSetup.CurrentLevelInfo.SceneFileName);
        MainDebug.godmodeActive = true;
        TimeControl.forcedTimeScale = 1f;
        GameObject.FindWithTag("Player").transform.position = new Vector3(0f, 0f, 20f);
        LevelTimeline timeline = Object.FindObjectOfType<LevelTimeline>();
        foreach (string field in spawned) Assert.NotEmpty(((GameObject)timeline.GetType().GetField(field).GetValue(timeline)).GetComponentsInChildren<BriraroAiFactory>(true));
        Frames(450);
        Assert.NotEqual(0, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
        Assert.NotEqual(PlayerState.LevelWin, PlayerActions.CURRENT.state);
        Assert.All(Object.FindObjectsOfType<CageFightFlowControl>(), cage => Assert.Equal(2, cage.secondWaveEnemies.Count));
    }

    // J17: once the level is won, an enemy that comes after (a factory that starts late) holds the ending no longer:
    // the replay plays.
    [Fact]
    public void WonLevelGoesOnThoughAnEnemyComesAfterTheWin()
    {
        StartLevel();
        for (int i = 0; i < 900 && PlayerActions.CURRENT.state != PlayerState.LevelWin; i++) Frames(1);
        Scenes.BuildFactory(new Vector3(0f, -1.6f, 8f), true);
        Frames(2);
        Assert.Equal(1, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
        for (int i = 0; i < 900 && !SHReplays.SHReplaysManager.Instance.Playback; i++) Frames(1);
        Assert.True(SHReplays.SHReplaysManager.Instance.Playback);
    }

    // J23: the hotswitch tutorial switches the player's power off until its test subject (one body) stands there.
    [Fact]
    public void HotswitchTutorialHoldsThePowerBackUntilItsSubject()
    {
        Scenes.Register();
        LevelSetup.PrepereLevels();
        LevelSetup.CurrentLevelInfo = LevelSetup.Levels.Find(l => l.RawName == "TheyAreYourTools_C_21");
        SceneManager.LoadNow("TheyAreYourTools_C_2");
        Frames(30);
        Assert.False(TeleportPower.Instance.gameObject.activeSelf);
        Assert.Single(Object.FindObjectOfType<TheyAreYourTools_C_2FlowControlVariant1>().TestSubject01.GetComponentsInChildren<BriraroAiFactory>(true));
    }

    // J17: the hacker room's dog level clicks through its camera shots, which show no words, to its closing line.
    [Fact]
    public void HackerRoomDogShotsLeadToItsClosingLine()
    {
        Scenes.Register();
        LevelSetup.PrepereLevels();
        LevelSetup.CurrentLevelInfo = LevelSetup.Levels.Find(l => l.RawName == "LevelTest77_HackerRoomDog3");
        SceneManager.LoadNow("LevelTest#77 HackerRoom");
        string closing = "LevelTest77_HackerRoomFlowControlVariantDog3.03.DDDD_YOUR_TIME_IS_OVER".T();
        for (int i = 0; i < 1800 && TextManager.THIS.CurrentWord != closing; i++)
        {
            if (i % 10 == 0) Input.Press(KeyCode.Return); else Input.Release(KeyCode.Return);
            Frames(1);
        }
        Assert.Equal(closing, TextManager.THIS.CurrentWord);
    }

    // J23: the tower top's last server entry succeeds: its fight follows in the same scene, the player's ULTRA on.
    [Fact]
    public void TowerTopLastServerEntryLeadsToItsUltraFight()
    {
        Scenes.Register();
        LevelSetup.PrepereLevels();
        LevelSetup.CurrentLevelInfo = LevelSetup.Levels.Find(l => l.RawName == "TowerTop3Level4");
        SceneManager.LoadNow("TowerTop3");
        Frames(600);
        Assert.True(PlayerActions.CURRENT.ULTRA);
    }
}

// The timeline of the "LevelTests" scene: a text, a real-time wait (no player moves the time here), an enemy count and the kill-all ending; or, for the phase
// rules, a phase delayed by 1 s lasting 1 s and one that ends when Open is set.
public class LevelTestsFlowControl : LevelTimeline
{
    public static bool PhaseRules, Open;
    public int Phase { get { return phase; } }

    void Start()
    {
        Open = false;
        Init();
        WaitForLevelLoad();
        if (PhaseRules)
        {
            NewPhase().Delay(1f).EndAfter(1f).SetRealTime(true);
            NewPhase().EndAfter(0.1f).EndCondition(() => Open).SetRealTime(true);
            Wait(1000f);
            return;
        }
        DisplayText("GO|NOW", 0.2f);
        WaitRealtime(1f);
        EnemyCountBelow(1);
        KillemAllEnding();
    }
}
