/*
 * Runs the corridor level as three fights, each waited out until no enemies remain: a chat intro,
 * then the pistol group and Enemy5 spawned 0.3 apart, then the last group with a text. The
 * kill-all ending is followed by a step that loads the next level through tunnels without
 * scramble.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;

public class Beltatix_oldboy_corridor_PFlowControl : LevelTimeline
{
    public GameObject PistolEnemiesToSpawn;

    public GameObject Enemy5;

    public GameObject LastEnemiesToSpawn;

    public GameObject BlockRestart;

    public Material Concrete;

    void Start()
    {
        Init();
        WaitForLevelLoad();

        ChatIntro("Beltatix_oldboy_corridor.01.YOU_SHOULDN_T_BE_HERE".T(), false, 32, false, true, false);
        EnemyCountBelow(1);
        Wait(1.7f);
        SpawnEnemy(PistolEnemiesToSpawn);
        Wait(0.3f);
        SpawnEnemy(Enemy5);
        EnemyCountBelow(1);
        SpawnEnemy(LastEnemiesToSpawn);
        DisplayText("Beltatix_oldboy_corridor.02.WATCH_YOUR_BACK".T(), 0.3f);
        WaitRealtime(0.3f);
        EnemyCountBelow(1);
        KillemAllEnding();
        ImplementedAction(() => flow.LoadNextLevelWithTunnelsWithoutScramble());
    }
}
