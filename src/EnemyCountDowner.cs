using UnityEngine;

/// <summary>
/// Shows the remaining enemy count, spawners included, each time the live enemy count drops.
/// </summary>
public class EnemyCountDowner : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    private int EnemiesLastFrame = 0;
    // Update is called once per frame
    void Update()
    {

        //detect number of killed enemies
        int enemiesNow = BriraroAiManager.CURRENT.controllers.Count;

        // Only decreases trigger this. Spawning updates the baseline without showing anything.
        if (enemiesNow < EnemiesLastFrame)//change on current count
        {
            TextManager.DisplayQuick(BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() + "", 0.4f);

        }
        EnemiesLastFrame = enemiesNow;


    }
}
