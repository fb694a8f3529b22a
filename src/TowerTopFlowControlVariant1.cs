/*
 * Tower-top stage with two enemy waves. On the first play, the player is hotswitched automatically
 * into AutoHotswitchEnemyTarget through an external camera; on later plays the player is
 * teleported and faded in instead. The second wave spawns once fewer than two enemies remain.
 * After the count reaches zero, TowerServer becomes enterable and the phase ends when it is
 * entered.
 */
using UnityEngine;


public class TowerTopFlowControlVariant1 : LevelTimeline
{
	public GameObject TeleportToLevel1;
	public GameObject PlayerLookatLevel1;
	public GameObject Level1Enemies;
	public GameObject SecondWave;
	public HotswitchableObject TowerServer;
	public GameObject AutoHotswitchCamera;
	public GameObject AutoHotswitchEnemyTarget;
	public MonitorScreenController monitor;
	public Texture2D monitorTextureAfterHotswitch;

	private void Start()
	{
		Init();
		WaitForLevelLoad();
		Activate(Level1Enemies);
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			Activate(AutoHotswitchEnemyTarget);
			// Sets the target's idle pose override to 0 before the forced hotswitch.
			ExecuteFunction(() => { AutoHotswitchEnemyTarget.GetComponent<BriraroAiController>()._animator.OverrideIdlePose = 0; });
			Activate(AutoHotswitchCamera);
			WaitRealtime(0.1f);
			ExecuteFunction(() => flow.ExternalCameraFadeIn(1f));
			WaitRealtime(0.75f);
			// Passes PlayerLookatLevel1's position along with the target, and the monitor screen
			// changes one second later.
			ExecuteFunction(() => TeleportPower.Instance.ForceHotswitch(AutoHotswitchEnemyTarget, PlayerLookatLevel1.transform.position));
			WaitRealtime(1f);
			ExecuteFunction(() => monitor.setScreen(monitorTextureAfterHotswitch, 1, 1, 15));
		}
		else
		{
			TeleportPlayer(TeleportToLevel1);
			MakePlayerLookAt(PlayerLookatLevel1);
			StandardFadeIn(1f);
		}

		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant1.01.THEY_KICKED_YOU_OUT"), 0.4f);
		WaitRealtime(0.5f);
		EnemyCountBelowWithSpawners(2);
		SpawnEnemy(SecondWave);
		Wait(0.5f);
		EnemyCountBelowWithSpawners(1);
		WaitRealtime(2f);
		ExecuteFunction(() => TowerServer.Enterable = true);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTopFlowControlVariant1.02.RETURN_TO_MAINFRAME"), 0.4f);
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
