/*
 * Runs the tower level: after the fade-in and a text, EnemiesToSpawn appears once fewer than three
 * enemies remain, then the kill-all ending follows.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;

public class BeltatixTower00b_2_PFlowControl : LevelTimeline
{
    public GameObject EnemiesToSpawn;

    void Start()
    {
        Init();
        WaitForLevelLoad();

        StandardFadeIn(1f);
        DisplayText("BeltatixTower00b_2.01.CONSIDER_IT_DONE".T(), 0.5f);
        EnemyCountBelow(3);
        SpawnEnemy(EnemiesToSpawn);
        KillemAllEnding();
    }
}
