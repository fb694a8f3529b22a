/*
 * Runs a level where the player is meant to die. Winning on death is switched on, dancing enemies
 * spawn, and their AI stays off until after the die prompt. A death inside the first 3-second
 * window restarts the level instead. Once the player dies, the enemies vanish, gun pickups are
 * hidden, glowing materials become Concrete and the disconnect effects play before the next level
 * loads. Both helpers rely on one naming rule: each enemy object name except "Zorbek" must start
 * with a digit, which sets its re-enable delay.
 */
using UnityEngine;
using Bitmask = System.UInt32;
using Utilities.CameraEffects;
using Utilities;
using Assets.Scripts.Utilities;
using System;
using System.Linq;

public class TheyAreYourTools_C_2FlowControlVariantDog2 : LevelTimeline
{
    public GameObject DanceDogEnemies, DogLookAtEnemies, TeleportToDog, RestartBlocker, TeleportPower;
    public Material Concrete;

    void Start()
    {
        Init();
        WaitForLevelLoad();

        Deactivate(TeleportPower);

        ExecuteFunction(()=>flow.SetWinOnDeath());

        SpawnEnemy(DanceDogEnemies);

        TeleportPlayer (TeleportToDog);
        MakePlayerLookAt(DogLookAtEnemies);

        // Holds the timeline until every enemy has spawned. FindObjectsOfType returns only active
        // objects, so disabling earlier could miss controllers that do not exist yet.
        NewPhase()
            .EndCondition(()=>BriraroAiManager.CURRENT.AreAllSpawned());
        ExecuteFunction(()=>
            {
                DisableAllEnemyControllersButNotAndrzej();
            });

        ChatIntro("TheyAreYourTools_C_2FlowControlVariantDog2.01.ANOTHER_LESSON".T(), false, 22, false, false, false);
        ExecuteFunction(() => { flow.AudioFadeInSubmasterChannel(0.5f); });

        DisplayText("TheyAreYourTools_C_2FlowControlVariantDog2.02.DANCE_DOG".T(), 0.4f);
        ExecuteFunction(()=>
            {
                PlayerActions.CURRENT.ForceDeathInterpolator = 0;
                flow.BlockPlayerAttack();
            });
        // Dying inside these 3 seconds restarts the level rather than continuing the sequence.
        WaitXSecondsOrPerformActionOnPlayerDeath(3,()=>
            {
                LevelSetup.RestartLevel();
            });
        Activate(RestartBlocker);
        DisplayText("TheyAreYourTools_C_2FlowControlVariantDog2.03.DIE_DOG".T(), 0.4f);
        WaitUntilPlayerReallyDies().SetDuration(1);
        // AI controllers are switched back on only after the first death wait, each with its own
        // delay from EnableAllEnemyControllers.
        ExecuteFunction(()=>
            {
                EnableAllEnemyControllers();
            });
        WaitUntilPlayerReallyDies();
        ExecuteFunction(()=>
            {
                TextManager.SetSubtitle("",true,true);
            });
        WaitRealtime(1);
        ExecuteFunction(()=>
            {
                flow.DisplayOverlayTextIgnorePlayersDeath("TheyAreYourTools_C_2FlowControlVariantDog2.04.GOOD_DOG".T(),1);
            });
        WaitRealtime(2);

        ImplementedAction(()=>flow.EnemiesDisappearEffect());
        ExecuteFunction(()=>
            {
                flow.EndWithReplay = false;
            });

        Interpolator("StaticPunch");
        ExecuteFunction(()=>AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false));
        ExecuteFunction(()=>
            {
                var pickups = FindObjectsOfType<GunPickup>();
                foreach (var pickup in pickups)
                {
                    pickup.gameObject.SetActive(false);
                }
            });
        ExecuteFunction(()=>
            {
                var objects = GameObject.FindObjectsOfType<Renderer>();
                foreach (var go in objects)
                {
                    // One matching material is enough to mark the renderer; every slot on it,
                    // matched or not, then becomes Concrete.
                    if (go.materials.Any(m=>m.name.StartsWith("numat white emission power")))
                    {
                        var mats = go.materials;
                        for (int i = 0 ; i < mats.Length; i++)
                        {
                            mats[i] = Concrete;
                        }
                        // Renderer.materials returns a copy of the array, so the edited array must
                        // be assigned back to take effect.
                        go.materials = mats;

                    }
                }
            });
        ExecuteFunction(()=>
            {
                flow.AudioFadeOutSubmasterChannel(0.5f);
                var source = flow.PlayDisconnectingSound (2);
                source.gameObject.AddComponent<AudioFadeOut>().fadeoutTime = 1.5f;
            });
        ExecuteFunction(()=>
            {
                CameraEffectsManager.Instance["DisconnectStaticFadeToBlack"].TimeScale = 6.5f;
            });
        ExecuteFunction(()=>
            {
                CameraEffectsManager.Instance["DisconnectStaticFadeToBlack"].Stop();
            });
        Interpolator("StaticPunch");
        WaitUntilNoTextOnScreen();
        WaitRealtime(0.7f);
        ExecuteFunction(()=>
            {
                CameraEffectsManager.Instance["DisconnectStaticFadeToBlack"].Reset();
            });
        ImplementedAction(()=>flow.LoadNextLevel());
        Interpolator("StaticPunch");
    }
    /// <summary>
    /// Disables every AI controller whose object is not named "Zorbek". int.Parse on the first
    /// character of the name throws FormatException for a name that does not start with a digit,
    /// and that stops the loop.
    /// </summary>
    void DisableAllEnemyControllersButNotAndrzej()
    {
        var controllers = GameObject.FindObjectsOfType<BriraroAiController>();
        foreach (var controller in controllers)
        {
            if ( controller.name != "Zorbek")
            {
                controller.enabled = false;
                var timer = int.Parse(controller.name[0].ToString());
                DelayedInvokeMarshal.Instance.Enqueue(()=>
                    {
                    }, timer, false);
            }
        }
    }
    /// <summary>
    /// Brings the same controllers back with staggered delays. Each one is disabled first, then a
    /// queued action turns it on after a delay equal to the leading digit of its name. For example,
    /// "2Dancer" resumes after 2 and "5Dancer" after 5.
    /// </summary>
    void EnableAllEnemyControllers()
    {
        var controllers = GameObject.FindObjectsOfType<BriraroAiController>().ToList();
        controllers.RemoveAll(e=>e.name == "Zorbek");
        for (int i = 0 ; i < controllers.Count; i++)
        {
            var controller = controllers[i];
            if ( controller.name != "Zorbek")
            {
                controller.enabled = false;
                var timer = int.Parse(controller.name[0].ToString());
                DelayedInvokeMarshal.Instance.Enqueue(()=>
                    {
                        // The lambda captures the loop-local controller, so each queued action
                        // enables its own enemy.
                        controller.enabled = true;
                    }, timer, false);
            }
        }
    }
}
