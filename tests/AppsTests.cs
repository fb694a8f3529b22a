/*
 * Drives the terminal apps with simulated key presses and frames, then checks the effects that
 * outlast each app: settings and save values after a reload, files written under DataPath, console
 * results, and what SHGUI draws. Every test inherits World's frame stepping and Input and starts
 * from the SHGUI made in the constructor. The services' static singleton fields are nulled before
 * each test, so no state carries from one test to the next. Reload acts as a game restart, and
 * several tests also null SHGame's instance so that its settings are built again from disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Assets.Scripts.SHConsoleCommands;

public class AppsTests : World
{
    public AppsTests()
    {
        // Services the game keeps for the whole run start fresh for each test.
        foreach (Type t in new[] { typeof(SHGame), typeof(Settings), typeof(SaveManager), typeof(ConfigurationManager), typeof(LocalizationManager) })
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == t)) f.SetValue(null, null);
        // Each test launches its apps through SHGUI.current, so a terminal object is created
        // before any test body runs.
        new GameObject("SHGUI").AddComponent<SHGUI>();
    }

    /// <summary>
    /// The key is held for one frame so the press is seen, then the given number of frames run (10
    /// by default) so the app can react; callers pass more where the change takes longer, such as
    /// 20 for a key capture or 60 for a restart.
    /// </summary>
    static void Key(KeyCode k, int frames = 10) { Input.Press(k); Frames(1); Input.Release(k); Frames(frames); }
    /// <summary>
    /// Copies the terminal's display buffer; tests cut it into rows of resolutionX characters, so
    /// row 10 starts at 10 * resolutionX.
    /// </summary>
    static string Screen() { return new string(SHGUI.current.display); }

    /// <summary>
    /// Acts as a restart: the Settings singleton is cleared so the next Settings.Instance is built
    /// again, and the save storage is recreated and loaded, so asserts after it see only what was
    /// persisted.
    /// </summary>
    static void Reload()
    {
        typeof(Settings).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        SaveManager.Instance.RecreateStorage(null);
        SaveManager.Instance.Load();
    }

    [Fact]
    public void SettingsApplyKeepsAndNoRevertsTheChange()
    {
        SHGUI.current.LaunchAppByName("APPPhysicSettings");
        Frames(10);
        // Down selects the second row and Right toggles it; the setting changes at once, before
        // anything is confirmed.
        Key(KeyCode.DownArrow); Key(KeyCode.RightArrow);
        Assert.True(Settings.Instance.LockPhysicsFramerate);
        // Escape opens the leave prompt and Return takes its first choice, which the reload shows
        // keeps the change.
        Key(KeyCode.Escape); Key(KeyCode.Return);
        Reload();
        Assert.True(Settings.Instance.LockPhysicsFramerate);

        SHGUI.current.LaunchAppByName("APPPhysicSettings");
        Frames(10);
        Key(KeyCode.DownArrow); Key(KeyCode.RightArrow);
        Assert.False(Settings.Instance.LockPhysicsFramerate);
        // This time Down moves to the prompt's second choice before Return, and the value goes
        // back to true, so that choice reverts the change.
        Key(KeyCode.Escape); Key(KeyCode.DownArrow); Key(KeyCode.Return);
        Assert.True(Settings.Instance.LockPhysicsFramerate);
    }

    [Fact]
    public void KeyRebindingIsWrittenToTheIniFileAndReadBack()
    {
        SHGUI.current.LaunchAppByName("APPControlsSettings");
        Frames(10);
        // Five Downs reach the row the asserts call Move Forward, and Return starts listening for
        // a new key.
        for (int i = 0; i < 5; i++) Key(KeyCode.DownArrow);
        Key(KeyCode.Return);
        // UpArrow is the key captured, with 20 frames for the capture to finish.
        Key(KeyCode.UpArrow, 20);
        Key(KeyCode.Escape); Key(KeyCode.Return);
        string ini = File.ReadAllText(Path.Combine(DataPath, "settings.ini"));
        Assert.Contains("Move Forward = UpArrow", ini);
        // Clearing SHGame's instance makes ControlsSettings be read again, so the readable name
        // and the stick value below come from settings.ini.
        typeof(SHGame).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Assert.Equal("UP", SHGame.Instance.ControlsSettings.GetReadableKeyName("Move Forward"));
        Input.Press(KeyCode.UpArrow); Frames(1);
        // The rebound key drives the InControl device's left stick to full forward, 1 on the Y
        // axis.
        Assert.Equal(1f, InControl.InputManager.ActiveDevice.LeftStickY.Value);
    }

    [Fact]
    public void FramecapSelectorWritesConfigJson()
    {
        SHGUI.current.LaunchAppByName("APPSetFramecap");
        Frames(10);
        // Two Downs and Return choose the third entry, which is expected to write a 144 fps limit
        // into config.json.
        Key(KeyCode.DownArrow); Key(KeyCode.DownArrow); Key(KeyCode.Return);
        Assert.Contains("\"fps_limit\":144", File.ReadAllText(Path.Combine(DataPath, "config.json")));
    }

    // J9: a reset drops what a script queued before it and plays the new intro; an unlock leaves a level to play last
    // and a story to go on from, after a restart too.
    [Fact]
    public void ResetStoryAndUnlockEverythingChangeTheSave()
    {
        // A highest finished level is set first so the reset can be seen to remove it.
        SaveManager.Instance.SetValue(SaveManager.HighestFinishedLevel, "x");
        Scenes.Register();
        SceneManager.LoadNow(Scenes.Menu); // the menu, whose folders launch these apps
        var old = new SHGUItext("OLD");
        SHGUI.current.AddViewToQueue(new SHGUIview());
        SHGUI.current.AddViewToQueue(old);
        SHGUI.current.LaunchAppByName("APPResetStory");
        // 250 frames let the reset's own screens run until the boot screen is up.
        Frames(250);
        Assert.DoesNotContain(old, SHGUI.current.views);
        Assert.Contains(SHGUI.current.views, v => v is APPbootscreen);
        Reload();
        Assert.False(SaveManager.Instance.SaveData.ContainsKey(SaveManager.HighestFinishedLevel));
        // The reset keeps WasPlayedBefore true.
        Assert.Equal(true, SaveManager.Instance.GetValue(SaveManager.WasPlayedBefore));

        // Levels are read in first, because the asserts below resolve a level ID and ask for the
        // next new level.
        LevelSetup.PrepereLevels();
        SHGUI.current.LaunchAppByName("APPUnlockEverything");
        Frames(150);
        Reload();
        Assert.Contains(1337, SaveManager.Instance.GetTags());
        Assert.Equal(9999, SaveManager.Instance.GetValue(SaveManager.TotalKills));
        // The last played level is stored as an ID, so it is cast and resolved through LevelSetup
        // to its scene file.
        Assert.Equal("BeltatixTraitorElevator_P", LevelSetup.GetLevelInfoByID((int)SaveManager.Instance.GetValue(SaveManager.LastPlayedLevel)).SceneFileName);
        Assert.Equal("Credits", LevelSetup.GetNewLevelInfo().UniqueSHName);
    }

    // J8: the chosen quality is the settings' after a restart.
    [Fact]
    public void QualitySelectorIsKeptAfterARestart()
    {
        Settings.Instance.LoadSettings(); // as the boot does
        SHGUI.current.LaunchAppByName("APPSetQuality");
        Frames(10);
        // Return takes the entry under the cursor when the app opens, which the asserts expect to
        // be Fast.
        Key(KeyCode.Return);
        // Both SHGame and Settings are cleared so the quality is read back from the save rather
        // than kept in memory.
        typeof(SHGame).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Reload();
        Assert.Equal(SHQuality.SHQualityOption.Fast, Settings.Instance.QualitySettings);
        Assert.Equal("Fast", SHGame.Instance.QualityLevel.Name);
    }

    // J7: a preset change asks for a restart, which comes back to the SETTINGS folder.
    [Fact]
    public void PresetChangeRestartsIntoTheSettingsFolder()
    {
        Scenes.Register();
        SceneManager.LoadNow(Scenes.Menu);
        Frames(5);
        SHGUI.current.LaunchAppByName("APPGraphicsSettings");
        Frames(10);
        // Three Downs reach the preset row and Left changes it; Escape and Return confirm leaving,
        // and 60 frames give the restart time to bring the menu back.
        for (int i = 0; i < 3; i++) Key(KeyCode.DownArrow);
        Key(KeyCode.LeftArrow); Key(KeyCode.Escape); Key(KeyCode.Return, 60);
        // After the restart the top view is a commander view opened at the SETTINGS path.
        Assert.Equal("C:\\SETTINGS\\", ((SHGUIcommanderview)SHGUI.current.views.Last()).path);
    }

    [Fact]
    public void ChoosingALanguageInTheControlsPageChangesTheText()
    {
        Scenes.Register();
        SceneManager.LoadNow(Scenes.Menu);
        Frames(5);
        // English is checked first so that the later TAK shows the switch and not a default.
        Assert.Equal("YES", "SHGUIview.01.YES".T());
        SHGUI.current.LaunchAppByName("APPControlsSettings");
        Frames(10);
        // The second row of the controls page picks the language, and Right moves it on to Polish.
        Key(KeyCode.DownArrow); Key(KeyCode.RightArrow);
        Key(KeyCode.Escape); Key(KeyCode.Return);
        Assert.Equal("TAK", "SHGUIview.01.YES".T());
        Assert.Equal("CANCEL", "CANCEL_INPUT".T()); // a key the Polish table lacks reads the English one
        // Confirming both applies the language and closes the controls page.
        Assert.False(SHGUI.current.views.Any(v => v is APPControlsSettings));
        Reload();
        Assert.Equal(LocalizationLanguageSelector.AvailableLanguage.POL, Settings.Instance.CurrentLanguage);
    }

    [Fact]
    public void ConsoleRunsCommandsWithArgumentsHistoryAndAutocomplete()
    {
        SHGUI.current.LaunchAppByName("AppSHConsole");
        Frames(10);
        // The first Return completes pri to print without running it; the line typed after it adds
        // the argument and runs the command, and the history keeps the whole line, quotes
        // included.
        Input.Type("pri"); Frames(1);
        Input.Type("\r"); Frames(1);
        Input.Type(" \"two words\"\r"); Frames(5);
        // The quotes keep two words as one argument, echoed after the prompt sign.
        Assert.Contains("> two words", Screen());
        Assert.Equal("print \"two words\"", SHGame.Instance.ConsoleCommands.CommandBuffer.Last());
        // UpArrow brings the last history line back into the input.
        Key(KeyCode.UpArrow, 2);
        Assert.Contains("print \"two words\"", Screen());
        ExecutionResult r = SHGame.Instance.ConsoleCommands.Execute("nosuch 1");
        Assert.Equal(ExecutionStatus.CommandNotFound, r.Status);
        // AutoComplete entries carry more than the name, so only the first word of each is
        // compared.
        Assert.Contains("listCommands", SHGame.Instance.ConsoleCommands.AutoComplete("list").Select(s => s.Split(' ')[0]));
        // get with no arguments is refused as invalid arguments instead of being run.
        Assert.Equal(ExecutionStatus.InvalidArguments, SHGame.Instance.ConsoleCommands.Execute("get").Status);
        // A number that does not parse, or a name that no object has, is refused before the command runs.
        Assert.Equal(ExecutionStatus.InvalidArguments, SHGame.Instance.ConsoleCommands.Execute("giveWeapon abc").Status);
        Assert.Equal(ExecutionStatus.InvalidArguments, SHGame.Instance.ConsoleCommands.Execute("kill nobody").Status);
    }

    // J15: in a development build's level, ` opens the console and the typed nextLevel loads the next level.
    [Fact]
    public void BackQuoteInALevelOpensTheConsoleWhoseNextLevelLoadsTheNextLevel()
    {
        MainDebug.active = true;
        Scenes.Register();
        SceneManager.LoadNow("BeltatixDarkAlley_P");
        Frames(5);
        // The next level is read before the console opens so the loop knows which scene to wait
        // for.
        string next = LevelSetup.GetNextLevelInfo().SceneFileName;
        Key(KeyCode.BackQuote, 2);
        Assert.NotNull(AppSHConsole.Instance);
        Input.Type("nextLevel\r");
        // Waits at most 600 frames, stopping as soon as the next scene is active.
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != next; i++) Frames(1);
        Assert.Equal(next, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CreditsSceneUnlocksTheCreditsFolderAndPlaysTheCredits()
    {
        Scenes.Register();
        SceneManager.LoadNow("_SEGWAYSTUBCredits");
        Frames(30);
        // Loading the credits stub adds tag 1337 to the save, the same tag the unlock gives.
        Assert.Contains(1337, SaveManager.Instance.GetTags());
        var credits = Assert.IsType<APPcreditconsole>(SHGUI.current.views.Last());
        // The credits console plays its music through an AppMusic child view.
        Assert.Contains(credits.children, v => v is AppMusic);
    }

    // J13: the credits level types its names through the ASCII filter over a turning model.
    [Fact]
    public void CreditsLevelShowsNamesOverItsModels()
    {
        Scenes.Register();
        SceneManager.LoadNow("piCyberCredits");
        Frames(240);
        // The typed names show after 240 frames once the block fill is removed.
        Assert.Contains("AlanReed", Screen().Replace("▓", "")); // the ASCII view's blank cells are blocks
        Assert.NotNull(GameObject.Find("credits model").GetComponent<CreditsTransformer>());
    }

    [Fact]
    public void TextRecorderRecordingPlaysBackThroughAPPplayrecordedtext()
    {
        var go = new GameObject("rec");
        var player = go.AddComponent<TextPlayer>();
        // The player is disabled so that only the recorder acts while recording.
        player.enabled = false;
        var recorder = go.AddComponent<TextRecorder>();
        recorder.SetFileName("apps-test-rec");
        Frames(1);
        recorder.StartRecording();
        // RECORDED is drawn at column 3, row 4 in colour r, so row 4 is the row whose colours are
        // kept.
        SHGUI.current.AddViewOnTop(new SHGUItext("RECORDED", 3, 4, 'r'));
        Frames(20);
        // Row 4's 80 colour cells are copied before recording ends, to compare with the playback.
        string colors = new string(SHGUI.current.color, 4 * 80, 80);
        recorder.EndRecording();
        // The recording is written under Resources.Root with a .txt extension and deleted in
        // finally, whether or not the asserts pass.
        string file = Path.Combine(Resources.Root, recorder.FileName + ".txt");
        try
        {
            // All views are killed at once so only the playback draws.
            SHGUI.current.KillAllInstant();
            // StayOnLastFrame keeps the final frame on screen for the asserts after 120 frames.
            SHGUI.current.AddViewOnTop(new APPplayrecordedtext(recorder.FileName) { StayOnLastFrame = true });
            Frames(120);
            // The player draws each recorded cell as a block in the recorded colour.
            Assert.Equal("rrrrrrrr", colors.Substring(3, 8));
            Assert.Equal(new string('▓', 80), new string(SHGUI.current.printedText, 4 * 80, 80));
            // Every colour cell of the row, blanks included, matches the recorded one.
            Assert.Equal(colors, new string(SHGUI.current.printedColor, 4 * 80, 80));
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void DismissedErrorMessageSkipsItsQueuedViews()
    {
        var skipped = new SHGUItext("SKIPPED");
        var next = new SHGUItext("NEXT");
        // SetQueueSkips(1) makes dismissing the message drop one queued view, here skipped, and
        // let the next one run.
        SHGUI.current.AddViewOnTop(new APPErrorMessage("BOOM").SetQueueSkips(1));
        SHGUI.current.AddViewToQueue(skipped);
        SHGUI.current.AddViewToQueue(next);
        // 60 frames let the message finish appearing before Return dismisses it.
        Frames(60);
        Key(KeyCode.Return, 30);
        Assert.True(skipped.remove);
        Assert.Contains(next, SHGUI.current.views);
    }

    // A message longer than the hint under it is drawn inside its frame.
    [Fact]
    public void LongErrorMessageStaysInsideItsFrame()
    {
        SHGUI.current.AddViewOnTop(new APPErrorMessage("INCOMING MESSAGE"));
        Frames(30);
        // Row 10 holds the message line; the pattern wants the text between the frame's borders
        // with only fill cells beside it.
        string row = Screen().Substring(10 * SHGUI.current.resolutionX, SHGUI.current.resolutionX);
        Assert.Matches("│▒*INCOMING.MESSAGE▒*│", row);
    }

    [Fact]
    public void TunnelAppDrawsOnTheScreen()
    {
        SHGUI.current.LaunchAppByName("APPtunnel");
        Frames(30);
        // More than 100 non-blank cells after 30 frames counts as drawing.
        Assert.True(Screen().Count(c => c != ' ') > 100);
    }
}
