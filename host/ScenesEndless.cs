// The endless arenas: a level scene loaded for an endless level (LevelSetup.CurrentLevelInfo has endlessInfo) also
// holds the "EndlessControl" that LevelSetup looks for by name, the "SummaryCamera" the summary is shown through,
// and an endless spawner (points straight ahead of the player facing him, an enemy template, the wave manager) that keeps the
// arena from ever running out of enemies; the player starts with a pistol.
using Assets.Scripts.Utilities;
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
            PejAiSpawner spawner = BuildSpawner(new[] { new Vector3(0f, -1f, 9f), new Vector3(0f, -1f, 13.5f), new Vector3(0f, -1f, 18f) }, 0);
            spawner.Endless = true;
            spawner.gameObject.AddComponent<EndlessWaveManager>();
            DelayedInvokeMarshal.Instance.Enqueue(() => HandManager.THIS.SpawnWeapon(1), 0f); // the player starts with a pistol
        };
    }
}
