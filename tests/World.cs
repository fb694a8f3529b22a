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

    public World()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        SaveManager.Instance.RecreateStorage(null);
        LevelSetup.CurrentLevelInfo = null;
        GameplayModifiers.ResetChallenge(); // a challenge left by an earlier test would set its modifiers in the next level
        TimeControl.TerminateAllTimeShifters();
        // The keyboard's bindings as a fresh start has them (a rebinding test changes them in place).
        typeof(InControl.InputManager).GetField("devices", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    public static void Frames(int count, float dt = 1f / 30f)
    {
        for (int i = 0; i < count; i++) Engine.Step(dt);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
