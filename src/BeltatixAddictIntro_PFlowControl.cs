/*
 * Scripts the intro level as an ordered list of timeline steps laid out in Start. Audio fades out,
 * the view is locked on PlayerLookAt with actions blocked while a weapon is handed over, then time
 * slows and the player is made to attack and released. After the fade-in, movement and shooting
 * tutorials are requested around a text and an enemy spawn, and the kill-all ending is followed by
 * unlocking the level.
 */
#pragma warning disable 0618

using Assets.Scripts;
using Assets.Scripts.Utilities;
using InputSystem;
using System;
using UnityEngine;


public class BeltatixAddictIntro_PFlowControl : LevelTimeline
{
    public GameObject EnemiesToSpawn;

    public GameObject WeaponToGivePrefab;

    public Transform PlayerLookAt;

    void Start()
    {
        Init();
        ExecuteFunction(delegate
        {
            flow.AudioFadeOutSubmasterChannel(0.5f);
        });
        WaitForLevelLoad();
        ExecuteFunction(delegate
        {
            // Actions stay blocked from here until the later step that unblocks them and calls
            // PlayerAttack.
            flow.LockPlayerLookAt(PlayerLookAt, false, 1f);
            flow.BlockPlayerActions(true);
        });
        WaitRealtime(0.2f);
        GiveWeaponToPlayer(WeaponToGivePrefab);
        WaitForLevelLoad();
        Timeshift(0.5f, 1f);
        ExecuteFunction(delegate
        {
            flow.AudioFadeInSubmasterChannel(0.5f);
        });
        Wait(0.5f);
        ExecuteFunction(delegate
        {
            flow.BlockPlayerActions(false);
            flow.PlayerAttack();
            flow.ReleasePlayerLookAt();
        });
        Timeshift(0.25f, 1f);
        Wait(0.26f);
        StandardFadeIn(1f);
        ExecuteFunction(delegate
        {
            string readableMovementKeys = SHGame.Instance.ControlsSettings.GetReadableMovementKeys();
            string item = "TUTORIAL_MOUSE".T();
            flow.RequestTutorialMessageLongDelay("MOVE_TUTORIAL_INPUT", "walking", 0f, readableMovementKeys, item);
            flow.IncreaseAmmoCountInAllPistols();
            flow.WaitForPlayerKnowledgeSomeSeconds("walking");
        });
        Wait(0.96f);
        DisplayText("BeltatixAddictIntro.01.TIME_MOVES_ONLY_WHEN_YOU_MOVE".T(), 2.5f);
        SpawnEnemy(EnemiesToSpawn);
        Wait(0.75f);
        // Read once when Start runs, outside any delegate, so the step below captures this string
        // instead of reading the key binding itself.
        string actionKey = SHGame.Instance.ControlsSettings.GetReadableKeyName("Action");
        ExecuteFunction(delegate
        {
            flow.RequestTutorialMessageLongDelay("SHOOT_TUTORIAL_INPUT", "shooting", 0f, actionKey);
        });
        Wait(0.75f);
        KillemAllEnding();
        ExecuteFunction(delegate
        {
            LevelSetup.UnlockCurrentLevel();
        });
    }
}
