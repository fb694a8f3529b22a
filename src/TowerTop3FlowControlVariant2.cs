/*
 * Drives a tower-top stage in the same shape as the level-1 one, with a bullet launched at the
 * start. On a first play it hotswitches in from a server view. It then teleports the player,
 * launches the bullet, spawns EnemiesA and calls Timeshift before the fade-in. The reset step
 * points CurrentLevelInfo at LevelFlowControlLevel2, and two count gates bring in EnemiesB and
 * then the Spawner. Once TowerServer is entered, OnEnter switches to LevelFlowControlLevel3.
 */
using Assets.Scripts.Utilities;
using SHReplays;
using UnityEngine;

public class TowerTop3FlowControlVariant2 : LevelTimeline
{
	public GameObject Spawner;

	public GameObject TeleportToLevel2;

	public GameObject PlayerLookatLevel2;

	public GameObject LogicLevel2;

	public HotswitchableObject TowerServer;

	public GameObject AutoHotswitchCamera;

	public GameObject AutoHotswitchEnemyTarget;

	public GameObject EnemiesA;

	public GameObject EnemiesB;

	public Bullet bullet;

	private void Start()
	{
		Init();
		TextManager.THIS.AllowTextDisplay = true;
		// Only a first play, with CurrentLevelPlayCount at 0, gets the hotswitch intro and the
		// crosshair disable. OnEnter sets the count back to 0 when leaving.
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			HotswitchIntoServer("TunnelsServerV5", false, 3f, 0.59f);
			ExecuteFunction(delegate
			{
				Crosshair2D.Instance.SetEnabled(false);
			});
		}
		WaitForLevelLoad();
		Activate(LogicLevel2);
		TeleportPlayer(TeleportToLevel2);
		// The bullet is launched as a queued step, after the level load and the player teleport.
		ExecuteFunction(delegate
		{
			bullet.LaunchInDirectionWithSpeed(new Vector3(1f, 0f, 0f), 5f);
		});
		MakePlayerLookAt(PlayerLookatLevel2);
		SpawnEnemy(EnemiesA);
		Timeshift(0.25f, 0.5f);
		WaitRealtime(0.5f);
		StandardFadeIn((LevelSetup.CurrentLevelPlayCount == 0) ? 0f : 1f);
		Interpolator("HotSwitchFov");
		// This assignment runs immediately in Start, before any queued step. The queued delayed
		// message and the TowerServer handlers overwrite it later.
		BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.02.");
		ExecuteFunction(delegate
		{
			TeleportPower.Instance.DisplayTowerTopConstantNotification = false;
			CommentaryManager.Instance.enabled = false;
			PlayerActions.CURRENT.KillsByJumping = true;
			PlayerActions.CURRENT.tempImmortality = false;
			TowerServer.Entered = false;
			TowerServer.EnteringStarted = false;
			TeleportPower.Instance.RecreateScrambleApp();
			TextManager.THIS.CreateSHGUITextView();
			BralarixRecorder.Current.enabled = false;
			SHReplaysManager.Instance.StopRecording();
			flow.SetHotswitchReady(false, 5f);
			TeleportPower.Instance.DisplayNextReadyNotification = false;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
			LevelSetup.CurrentGameKills = 0;
			TimeControl.forcedTimeScale = -1f;
			SHGUI.current.TurnBackgroundOff(false);
			flow.ReleasePlayerLookAt();
			LevelSetup.CurrentLevelInfo = new LevelInfo(LevelSetup.CurrentLevelInfo)
			{
				FlowControl = "LevelFlowControlLevel2"
			};
			// The delay is cooldownTime times 5, the same factor given to SetHotswitchReady above.
			// A cooldownTime of 2 gives 10, and the notification follows 1 later.
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				TextManager.DisplayQuick(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.03.ONE_MORE_TIME"), 1f);
				BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.04.RETURN_TO_MAINFRAME");
				DelayedInvokeMarshal.Instance.Enqueue(delegate
				{
					TeleportPower.Instance.DisplayTowerTopConstantNotification = true;
				}, 1f, true);
			}, TeleportPower.Instance.cooldownTime * 5f, false);
			BriraroAiManager.CURRENT.ClearSpawnersList();
		});
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			Interpolator("HotSwitchFov");
		}
		// These handlers are set directly in Start, so they are attached before the first queued
		// step runs.
		TowerServer.OnEnteringStarted = delegate
		{
			TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.02.");
			Crosshair2D.Instance.SetEnabled(false);
			TextManager.THIS.AllowTextDisplay = false;
		};
		TowerServer.OnEnter = delegate
		{
			HandManager.THIS.Throw();
			Spawner.SetActive(false);
			LevelSetup.CurrentLevelPlayCount = 0;
			BriraroAiManager.CURRENT.KillAllEnemies();
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant2.02.");
			LevelSetup.Instance.SwitchToFlowControl("LevelFlowControlLevel3");
		};
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = true;
			Crosshair2D.Instance.CancelDisableHard();
			CameraManager.Instance.BlacknessCamera.enabled = false;
		});
		// Both gates use a limit of 3: EnemiesB waits on the first gate and the Spawner on the
		// second.
		EnemyCountBelowWithSpawners(3);
		SpawnEnemy(EnemiesB);
		EnemyCountBelowWithSpawners(3);
		Activate(Spawner);
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
		});
		// The phase ends when Entered turns true, a flag the reset step cleared. The following
		// 1000 wait leaves the move onward to the SwitchToFlowControl call in OnEnter.
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
