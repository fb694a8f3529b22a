/*
 * Runs the dark alley level: fade in, a text, and a pickup tutorial, plus extra pistol ammo unless
 * the one-bullet modifier is on. Once no enemies remain, EnemiesToSpawn appears with a second text
 * before the kill-all ending.
 */
#pragma warning disable 0618

using Assets.Scripts;
using Assets.Scripts.Utilities;
using System;
using UnityEngine;

public class BeltatixDarkAlley_PFlowControl : LevelTimeline
{
    public GameObject EnemiesToSpawn;
    
    void Start()
    {
        Init();
        WaitForLevelLoad();
        StandardFadeIn(1f);
        DisplayText("BeltatixDarkAlley.01.S_GRAB_THE_GUN".T(), 0.4f);
        string actionKey = SHGame.Instance.ControlsSettings.GetReadableKeyName("Action");
        ExecuteFunction(delegate
        {
            if (!GameplayModifiers.CURRENT.OnlyOneBullet)
            {
                flow.IncreaseAmmoCountInAllPistols();
            }
            flow.RequestTutorialMessageLongDelay("PICK_WEAPON_TUTORIAL_INPUT", "gunpickup", 0f, actionKey);
        });
        Wait(0.7f);
        // Holds the sequence until the enemy count is below one, that is zero.
        EnemyCountBelow(1);
        SpawnEnemy(EnemiesToSpawn);
        DisplayText("BeltatixDarkAlley.02.IT_WAS_A_SETUP".T(), 0.4f);
        Wait(0.1f);
        KillemAllEnding();
    }
}
