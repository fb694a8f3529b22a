/*
 * Runs the bar level: after the fade-in and a text one enemy is spawned, and once fewer than two
 * enemies remain the main group spawns with a second text before the kill-all ending.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;

public class BeltatixDesperadosBar_PFlowControl : LevelTimeline
{
    public GameObject GuyThatPicksUpGunInTheBack;

    public GameObject EnemiesToSpawn;

    void Start()
    {
        Init();
        WaitForLevelLoad();

        StandardFadeIn(1f);
        DisplayText("BeltatixDesperadosBar.01.UNFINISHED_BUSINESS".T(), 0.4f);
        Wait(0.5f);
        SpawnEnemy(GuyThatPicksUpGunInTheBack);
        EnemyCountBelow(2);
        SpawnEnemy(EnemiesToSpawn);
        DisplayText("BeltatixDesperadosBar.02.ASKING_FOR_TROUBLE".T(), 0.4f);
        KillemAllEnding();
    }
}
