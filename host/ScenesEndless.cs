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
            if (LevelSetup.CurrentLevelInfo == null || LevelSetup.CurrentLevelInfo.endlessInfo == null) return;
            new GameObject("SummaryCamera").AddComponent<Camera>();
            new GameObject("EndlessControl").AddComponent<EndlessControl>();
            if (Object.FindObjectOfType<AIEnvironment>() == null) new GameObject("AIEnvironment").AddComponent<AIEnvironment>();
            var spawner = new GameObject("EndlessSpawner");
            new GameObject("Points").transform.SetParent(spawner.transform, false);
            spawner.AddComponent<PejAiSpawner>().Endless = true;
            spawner.AddComponent<EndlessWaveManager>();
        };
    }
}
