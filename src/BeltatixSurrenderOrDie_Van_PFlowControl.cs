/*
 * Runs the van level. A throw tutorial is requested, the view is locked on lookat with actions
 * blocked while giveWeapon is handed over, then after two slowdowns the van spawns and the player
 * is made to attack and released. After the fade-in and a text, the police spawn once the enemy
 * count allows, and the kill-all ending follows.
 */
#pragma warning disable 0618

using Assets.Scripts;
using Assets.Scripts.Utilities;
using UnityEngine;

public class BeltatixSurrenderOrDie_Van_PFlowControl : LevelTimeline
{
    public Transform lookat;

    public GameObject giveWeapon;

    public GameObject police;

    public GameObject van;

    void Start()
    {
        Init();
        WaitForLevelLoad();
        string throwKey = SHGame.Instance.ControlsSettings.GetReadableKeyName("Throw");
        ExecuteFunction(delegate
        {
            flow.RequestTutorialMessage("THROW_TUTORIAL_INPUT", "THROWING", 5f, throwKey);
        });
        ExecuteFunction(delegate
        {
            flow.LockPlayerLookAt(lookat, false, 1f);
        });
        BlockPlayerActions(true);
        WaitRealtime(0.1f);
        GiveWeaponToPlayer(giveWeapon);
        WaitForLevelLoad();
        Timeshift(0.15f, 1f);
        WaitRealtime(0.15f);
        SpawnEnemy(van);
        Timeshift(0.4f, 1f);
        WaitRealtime(0.4f);
        ExecuteFunction(flow.PlayerAttack);
        BlockPlayerActions(false);
        ExecuteFunction(flow.ReleasePlayerLookAt);
        StandardFadeIn(1f);
        DisplayText("BeltatixSurrenderOrDie_Van.01.YOU_MISSED_THROW_YOUR_GUN".T(), 0.8f);
        EnemyCountBelow(1);
        Wait(0.2f);
        EnemyCountBelow(2);
        SpawnEnemy(police);
        KillemAllEnding();
    }
}
