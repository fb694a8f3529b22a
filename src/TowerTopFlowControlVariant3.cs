/*
 * Two-wave tower-top stage. On the first play, the player is hotswitched into
 * AutoHotswitchEnemyTarget through the external camera; on later plays the player is teleported to
 * TeleportToLevel2 facing LookAtLevel3. SecondEnemies spawns once fewer than two enemies remain,
 * and when none remain TowerServer becomes enterable and the phase ends on entry.
 */
using UnityEngine;


public class TowerTopFlowControlVariant3 : LevelTimeline
{
	public GameObject SecondEnemies;
	public GameObject LookAtLevel3;
	public GameObject TeleportToLevel2;
	public GameObject Enemies3;
	public HotswitchableObject TowerServer;
	public GameObject AutoHotswitchCamera;
	public GameObject AutoHotswitchEnemyTarget;

	private void Start()
	{
		Init();
		WaitForLevelLoad();
		Activate(Enemies3);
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
			MakePlayerLookAt(LookAtLevel3);
			Timeshift(0.25f, 1f);
			StandardFadeIn(1f);
		}

		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant3.01.KILLING_THEIR_OWN"), 0.4f);
		WaitRealtime(0.5f);
		// A threshold of 2 lets the second wave arrive while one first-wave enemy is still alive.
		// The next check then waits for zero.
		EnemyCountBelowWithSpawners(2);
		SpawnEnemy(SecondEnemies);
		Wait(0.5f);
		EnemyCountBelowWithSpawners(1);
		WaitRealtime(2f);
		ExecuteFunction(() => TowerServer.Enterable = true);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant3.02.FINISH_THIS"), 0.4f);
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
