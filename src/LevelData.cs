/*
 * Records the enemy count at level start and exposes the live count for comparison.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
    public int EnemiesOnLevel { get; set; }

    public bool LevelEnded { get; set; }

    void Start()
    {
        // Counted once at Start from the BriraroAiFactory objects in the scene.
        EnemiesOnLevel = FindObjectsOfType<BriraroAiFactory>().Length;
    }

    public int CurrentEnemiesCount
    {
        get
        {
            return BriraroAiManager.CURRENT.GetCurrentEnemyCount();
        }
    }
}
