/*
 * Runs a tower-top stage reached by hotswitch. On a first play (CurrentLevelPlayCount of 0), it
 * queues a hotswitch into a server view before the level load. It then teleports the player,
 * resets player, replay, time-scale and TowerServer state, and points CurrentLevelInfo at
 * LevelFlowControlLevel1. Enemies come in behind count gates, after which the Spawner runs until
 * TowerServer is entered. OnEnter resets the play count and switches to LevelFlowControlLevel2.
 */
using Assets.Scripts.Utilities;
using SHReplays;
using UnityEngine;
using Utilities.CameraEffects;

public class TowerTop3FlowControlVariant1 : LevelTimeline
{
	public GameObject Spawner;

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
		Interpolator("SegwayIn");
		// This runs at once in Start, before any queued step. It re-allows the text display that
		// the OnEnteringStarted handlers in these stages set to false.
		TextManager.THIS.AllowTextDisplay = true;
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			HotswitchIntoServer("TunnelsServerV5", false, 3f, 0.27f, true);
			ExecuteFunction(delegate
			{
				Crosshair2D.Instance.SetEnabled(false);
				CameraEffectsManager.Instance["SegwayIn"].Play();
			});
		}
		WaitForLevelLoad();
		Activate(Level1Enemies);
		TeleportPlayer(TeleportToLevel1);
		MakePlayerLookAt(PlayerLookatLevel1);
		// The fade argument is 0 on a first play, when the hotswitch intro has run, and 1 on a
		// replay.
		StandardFadeIn((LevelSetup.CurrentLevelPlayCount == 0) ? 0f : 1f);
		Interpolator("HotSwitchFov");
		ExecuteFunction(delegate
		{
			TeleportPower.Instance.DisplayTowerTopConstantNotification = false;
			CommentaryManager.Instance.enabled = false;
			PlayerActions.CURRENT.KillsByJumping = true;
			PlayerActions.CURRENT.tempImmortality = false;
			// Entered is cleared here because the final phase ends when it becomes true.
			TowerServer.Entered = false;
			TowerServer.EnteringStarted = false;
			BralarixRecorder.Current.enabled = false;
			SHReplaysManager.Instance.StopRecording();
			LevelSetup.CurrentGameKills = 0;
			SHGUI.current.TurnBackgroundOff(true);
			TimeControl.forcedTimeScale = -1f;
			TeleportPower.Instance.RecreateScrambleApp();
			TextManager.THIS.CreateSHGUITextView();
			flow.SetHotswitchReady(false, 2f);
			TeleportPower.Instance.DisplayNextReadyNotification = false;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
			// The current LevelInfo is replaced by a copy of itself with only FlowControl changed.
			LevelSetup.CurrentLevelInfo = new LevelInfo(LevelSetup.CurrentLevelInfo)
			{
				FlowControl = "LevelFlowControlLevel1"
			};
			SHGUI.current.TurnBackgroundOff(false);
			flow.ReleasePlayerLookAt();
			BriraroAiManager.CURRENT.TextOnEnemyKill = "";
			// The outer delay is cooldownTime times 2, matching the 2 passed to SetHotswitchReady
			// above. With a cooldownTime of 1.5, the message shows after 3 and the notification 1
			// after that.
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				TextManager.DisplayQuick(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.02.RETURN_TO_THE_CORE"), 1f);
				BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.03.IT_S_USELESS");
				DelayedInvokeMarshal.Instance.Enqueue(delegate
				{
					TeleportPower.Instance.DisplayTowerTopConstantNotification = true;
				}, 1f, true);
			}, TeleportPower.Instance.cooldownTime * 2f, false);
			BriraroAiManager.CURRENT.ClearSpawnersList();
		});
		WaitRealtime(0.25f);
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			Interpolator("HotSwitchFov");
		}
		ExecuteFunction(delegate
		{
			Crosshair2D.Instance.CancelDisableHard();
			CameraManager.Instance.BlacknessCamera.enabled = false;
			TowerServer.Enterable = true;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = true;
			CameraEffectsManager.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
		});
		// These handlers are assigned while Start runs, not in a queued step, so they are in place
		// before any step executes.
		TowerServer.OnEnteringStarted = delegate
		{
			TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.04.");
			Crosshair2D.Instance.SetEnabled(false);
			TextManager.THIS.AllowTextDisplay = false;
		};
		TowerServer.OnEnter = delegate
		{
			HandManager.THIS.Throw();
			LevelSetup.CurrentLevelPlayCount = 0;
			Spawner.SetActive(false);
			BriraroAiManager.CURRENT.KillAllEnemies();
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.04.");
			LevelSetup.Instance.SwitchToFlowControl("LevelFlowControlLevel2");
		};
		WaitRealtime(0.25f);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant1.06.KILL_THE_HACKERS"));
		WaitRealtime(0.5f);
		ExecuteFunction(delegate
		{
		});
		// SecondWave spawns once the first gate passes with a limit of 2. The Spawner is activated
		// only after a second gate with the same limit.
		EnemyCountBelowWithSpawners(2);
		SpawnEnemy(SecondWave);
		Wait(0.5f);
		EnemyCountBelowWithSpawners(2);
		Activate(Spawner);
		WaitRealtime(2f);
		// The phase waits for Entered; moving onward happens through the SwitchToFlowControl call
		// in OnEnter.
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
