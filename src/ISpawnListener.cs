using UnityEngine;

/// <summary>
/// Told by BriraroAiFactory about the enemy it has just spawned.
/// </summary>
public interface ISpawnListener
{
    void OnEnemySpawned(GameObject enemy);
}
