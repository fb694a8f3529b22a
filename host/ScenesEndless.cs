// The endless arenas: a level scene loaded for an endless level (LevelSetup.CurrentLevelInfo has endlessInfo) also
// holds the "EndlessControl" that LevelSetup looks for by name, the "SummaryCamera" the summary is shown through, the
// AIEnvironment that counts enemies out, and an endless spawner (with its "Points" and the wave manager) that keeps
// the arena from ever running out of enemies. The arena's enemy templates are art, so it spawns none here.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    static partial void RegisterOther()
    {
        var level = SceneManager.FallbackBuilder;
        SceneManager.FallbackBuilder = scene =>
        {
            level(scene);
            object info = Game.GetType("LevelSetup")?.GetField("CurrentLevelInfo").GetValue(null);
            if (info == null || info.GetType().GetField("endlessInfo").GetValue(info) == null) return;
            new GameObject("SummaryCamera").AddComponent<Camera>();
            Add(new GameObject("EndlessControl"), "EndlessControl");
            if (Object.FindObjectOfType(Game.GetType("AIEnvironment")) == null) Add(new GameObject("AIEnvironment"), "AIEnvironment");
            var spawner = new GameObject("EndlessSpawner");
            new GameObject("Points").transform.SetParent(spawner.transform, false);
            System.Type spawnerType = Game.GetType("PejAiSpawner");
            if (spawnerType != null) spawnerType.GetField("Endless").SetValue(spawner.AddComponent(spawnerType), true);
            Add(spawner, "EndlessWaveManager");
        };
    }
}
