using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine and game for each test, as a new start of the program has them, with the save folder in a temporary
// directory; Frames runs the player loop.
public class World : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    // Worker threads of earlier tests (uploads, polls) may still be waiting: the pool starts with room for them.
    static World() { System.Threading.ThreadPool.SetMinThreads(32, 32); }

    public World()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        // The launch event goes to this machine, where nothing listens, rather than to the code's placeholder host.
        Environment.SetEnvironmentVariable("GAMESIGHT_URL", "http://127.0.0.1:9");
        Engine.Reset();
        SaveManager.Instance.RecreateStorage(null);
        SaveManager.createdSave = SaveManager.savedGame = false; // else a booting test's GameSight posts every second
        LevelSetup.CurrentLevelInfo = null;
        LevelSetup.CurrentGameKills = 0; // an earlier level's kills (the endless tests kill 21) would count in the next test
        GameplayModifiers.ResetChallenge(); // a challenge left by an earlier test would set its modifiers in the next level
        TimeControl.TerminateAllTimeShifters();
        CameraLook.locked = false; // the tease level's sway leaves looking locked
        MainDebug.active = MainDebug.godmodeActive = false; // a debug test's hotkeys (K kills all) would act in the next test
        AppSHConsole.Instance = null; // an open console of an earlier test keeps ` from opening one
        ConfigurationManager.Instance.Config.speedrun_timer = 0; // the speedrun timer test turns the level's timers on
        SHReplays.SHReplaysManager.Instance.StopRecording();
        SHReplays.SHReplaysManager.Instance.StopPlayback(); // a won level or endless summary of an earlier test leaves its replay playing
        Utilities.Replays.ReplayManager.Instance.EndCapture(null); // a capture of an earlier test would write into its deleted save folder
        // The keyboard's bindings as a fresh start has them (a rebinding test changes them in place).
        typeof(InControl.InputManager).GetField("devices", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    public static void Frames(int count, float dt = 1f / 30f)
    {
        for (int i = 0; i < count; i++) Engine.Step(dt);
    }

    // A level scene as the host builds it (player, weapons, enemies) with a bare flow control and no timeline.
    public static void StartFightScene()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadNow("FightTests");
        new GameObject("LevelFlowControl").AddComponent<LevelFlowControl>();
        Frames(5);
    }

    public static void Click(KeyCode button)
    {
        Input.Press(button);
        Frames(2);
        Input.Release(button);
        Frames(2);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
