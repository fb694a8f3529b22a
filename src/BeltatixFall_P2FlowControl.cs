/*
 * Runs a falling-body level that waits for the player's first hotswitch before any enemies appear.
 * Subtitles and the teleport power are off during load, a bullet is launched, then time is held
 * near still by capping the timescale at 0.01 while a delayed hotswitch notification is queued. A
 * phase ends once a hotswitch is under way; the intro effects reverse, the notification is
 * cancelled, the saved timescale limits are restored, and two enemy waves lead to the kill-all
 * ending.
 */
#pragma warning disable 0618

using Assets.Scripts.Utilities;
using System;
using UnityEngine;
using Utilities.CameraEffects;
using PlayMode = Utilities.CameraEffects.PlayMode;

public class BeltatixFall_P2FlowControl : LevelTimeline
{
    public GameObject Znikajka;
    public GameObject Trigger;

    public GameObject EnemyWave;

    public GameObject LastEnemyWave;

    public Transform PlayerDelayedLookat;

    public Bullet b;

    void Start ()
	{
        Init();
        WaitForLevelLoad();

        ExecuteFunction(delegate
        {
            TextManager.THIS.UpdateSubUpTitlesVisibility = false;
            TextManager.THIS.HideStaticSubUptitles();
            TeleportPower.Instance.enabled = false;
        });
        // Called directly in Start, not inside ExecuteFunction, so it runs when Start runs rather
        // than as a step.
        b.LaunchInDirectionWithSpeed(new Vector3(-1f, 0f, 0f), 50f);
        Timeshift(0.3f, 1f);
        WaitRealtime(0.3f);
        StandardFadeIn(1f);
        // Saved when Start runs, before the cap below, so the later step can put back the original
        // limits.
        var initMinTimescale = TimeControl.Instance.minTimescale;
        var initMaxTimescale = TimeControl.Instance.maxTimescale;
        // Closures capture this variable, not its value: the step below stores the queued handle
        // in it and the later cancel step reads that same variable.
        var displayHotswitchTutorialHandle = Guid.Empty;
        ExecuteFunction(delegate
        {
            flow.SetMaxTimescale(0.01f);
            flow.SetMinTimescale(0f);

            displayHotswitchTutorialHandle =
                DelayedInvokeMarshal.Instance.Enqueue(() =>
                {
                    TeleportPower.Instance.ForceDisplayHotswitchNotification = true;
                }, 1.5f, true);


            TextManager.THIS.UpdateSubUpTitlesVisibility = true;
            TextManager.THIS.UnhideStaticSubUptitles();
            TeleportPower.Instance.enabled = true;
        });

        Interpolator("ShowUptitle");
        Interpolator("ShowSubtitle");
        Interpolator("BeltatixFallIn");

        Deactivate(Znikajka);

        DisplayText("BeltatixFall_P2FlowControl.01.DV_LEAVE_THIS_BODY".T(), 1f);

        ExecuteFunction(() =>
        {
            Crosshair2D.Instance.SetEnabled(true);
        });
        NewPhase()
            .Name("waitUntilHotswitch")
            .EndCondition(() =>
            {
                // Polled as the phase end condition; the sequence stays here until a hotswitch
                // starts.
                return TeleportPower.Instance.IsHotswitching;
            });
        ExecuteFunction(delegate
        {
            CameraEffectsManager.Instance["ShowUptitle"].Play(PlayMode.Reversed);
            CameraEffectsManager.Instance["ShowSubtitle"].Play(PlayMode.Reversed);
            CameraEffectsManager.Instance["BeltatixFallIn"].Play(PlayMode.Reversed);
        });
        ExecuteFunction(delegate
        {
            DelayedInvokeMarshal.Instance.Cancel(displayHotswitchTutorialHandle);
            TeleportPower.Instance.ForceDisplayHotswitchNotification = false;
            flow.SetMaxTimescale(initMaxTimescale);
            TimeControl.Instance.minTimescale = initMinTimescale;
        });
        SpawnEnemy(EnemyWave);
        EnemyCountBelow(2);
        SpawnEnemy(LastEnemyWave);
        WaitRealtime(0.5f);
        DisplayText("BeltatixFall_P2FlowControl.02.ROOM_SERVICE".T(), 0.5f);
        EnemyCountBelow(1);
        WaitRealtime(1f);
        KillemAllEnding();
    }
}
