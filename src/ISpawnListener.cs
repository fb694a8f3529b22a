using UnityEngine;

// Told by BriraroAiFactory about the enemy it has just spawned.
public interface ISpawnListener
{
    void OnEnemySpawned(GameObject enemy);
}
