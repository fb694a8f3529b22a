/*
 * Runs a combat level as queued steps: place the player and turn them toward LookAt, fade in,
 * spawn four enemy groups one after another, then load the next level.
 */
using UnityEngine;
using Bitmask = System.UInt32;
using Utilities.CameraEffects;
using Utilities;
using System;

public class TheyAreYourTools_C_2FlowControlVariant3 : LevelTimeline
{
    public GameObject FirstEnemies, SecondEnemies, SecondEnemiesB, ThirdEnemies, TeleportTo03, KillerTrigger, LookAt;

    void Start()
    {
        Init();
        WaitForLevelLoad();

        TeleportPlayer(TeleportTo03.gameObject);
        MakePlayerLookAt(LookAt);
        StandardFadeIn(1);

        DisplayText("TheyAreYourTools_C_2FlowControlVariant3.01.D_ALL_YOU_NEED_IS_KILL".T(), 0.4f);

        // Each later group spawns only after the living count drops below the threshold set after
        // the previous group, so the groups arrive in waves rather than at once.
        SpawnEnemy(FirstEnemies); EnemyCountBelow(1);
        SpawnEnemy(SecondEnemies);
        EnemyCountBelow(2);
        SpawnEnemy(SecondEnemiesB);
        EnemyCountBelow(2);
        SpawnEnemy(ThirdEnemies);
        EnemyCountBelow(1);
        Wait(1);

        DisplayText("TheyAreYourTools_C_2FlowControlVariant3.02.BODIES_ARE_DISPOSABLE".T(), 0.5f);

        WaitRealtime(2.5f);
        ImplementedAction(()=>flow.LoadNextLevel());
    }
}
