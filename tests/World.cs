using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine for each test, with the save folder in a temporary directory; Frames runs the player loop.
public class World : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public World()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        LevelSetup.CurrentLevelInfo = null; // else a scene loaded by name gets the script of an earlier test's level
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
