/*
 * Runs the break-in level: time slows, the fade-in runs, and one step both gives the melee weapon
 * and breaks StartingGlass. Once no enemies remain a second text shows, EnemiesToSpawn is
 * activated rather than spawned, and the kill-all ending follows.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using UnityEngine;


public class Beltatix_oldboy_break_in_PFlowControlVariantNormal : LevelTimeline
{
    public GameObject EnemiesToSpawn;

    public GunPickup WeaponToGivePrefab;

    public BreakGlass StartingGlass;

    void Start()
    {
        Init();
        WaitForLevelLoad();

        Timeshift(0.44f, 1f);
        WaitRealtime(0.65f);

        StandardFadeIn(1f);
        WaitRealtime(0.25f);
        ExecuteFunction(delegate
        {
            flow.GiveSimpleMeleeWeaponToPlayer(WeaponToGivePrefab);
            StartingGlass.Break();
        });
        DisplayText("Beltatix_oldboy_break_in.01.S_BREAK_IN".T(), 0.4f);
        EnemyCountBelow(1);
        Wait(0.1f);
        DisplayText("Beltatix_oldboy_break_in.02.D_SHUTTING_DOWN_THE_OPERATION".T(), 0.4f);
        Activate(EnemiesToSpawn);
        KillemAllEnding();
    }
}
