/*
 * Single-wave tower-top stage. On the first play, the player is hotswitched into
 * AutoHotswitchEnemyTarget via the external camera; on later plays the player is teleported,
 * timeshifted and faded in. After the wave is cleared and two seconds pass, TowerServer becomes
 * enterable and the phase waits for it to be entered.
 */
using UnityEngine;


public class TowerTopFlowControlVariant2 : LevelTimeline
{
	public GameObject TeleportToLevel2;
	public GameObject PlayerLookatLevel2;
	public GameObject EnemiesLevel2;
	public HotswitchableObject TowerServer;
	public GameObject AutoHotswitchCamera;
	public GameObject AutoHotswitchEnemyTarget;

	private void Start()
	{
		Init();
		WaitForLevelLoad();
		Activate(EnemiesLevel2);
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			Activate(AutoHotswitchEnemyTarget);
			Activate(AutoHotswitchCamera);
			WaitRealtime(0.1f);
			ExecuteFunction(() => flow.ExternalCameraFadeIn(1f));
			WaitRealtime(1f);
			ExecuteFunction(() => TeleportPower.Instance.ForceHotswitch(AutoHotswitchEnemyTarget));
			WaitRealtime(1f);
		}
		else
		{
			TeleportPlayer(TeleportToLevel2);
			MakePlayerLookAt(PlayerLookatLevel2);
			Timeshift(0.3f, 1f);
			StandardFadeIn(1f);
		}

		// Placed after the branch, so hotswitch readiness is turned off on both first and later
		// plays.
		SetHotswitchReady(false);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant2.01.THEY_WERE_READY"), 0.4f);
		WaitRealtime(0.5f);
		EnemyCountBelowWithSpawners(1);
		Wait(2f);
		ExecuteFunction(() => TowerServer.Enterable = true);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant2.02.ONE_MORE_TIME"), 0.4f);
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
