/*
 * Sets up a tower-top stage. The player is teleported and turned toward the level, recording and
 * commentary are switched off, and handlers are attached to TowerServer. Once the player reaches
 * the CanHotswitch trigger, EnemyMan and the Spawner come in and hotswitching is enabled. The
 * phase ends when TowerServer reports Entered, and OnEnter hands control to the flow named
 * LevelFlowControlLevel1.
 */
using System;
using Assets.Scripts.Utilities;
using SHReplays;
using UnityEngine;

public class TowerTop3FlowControlVariant0 : LevelTimeline
{
	public GameObject TeleportTarget0;

	public GameObject LookAtLevel0;

	public HotswitchableObject TowerServer;

	public Transform GoToPoint;

	public GameObject Spawner;

	public GameObject EnemyMan;

	public GameObject CanHotswitch;

	private void Start()
	{
		Init();
		WaitForLevelLoad();
		TeleportPlayer(TeleportTarget0);
		MakePlayerLookAt(LookAtLevel0);
		StandardFadeIn();
		ExecuteFunction((Action)delegate
		{
			CameraManager.Instance.BlacknessCamera.enabled = false;
			CommentaryManager.Instance.enabled = false;
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.01.DON_T_KILL_THEM");
			BralarixRecorder.Current.enabled = false;
			SHReplaysManager.Instance.StopRecording();
			TeleportPower.Instance.DisplayTowerTopConstantNotification = false;
			// These handlers are attached inside a queued step, so they exist only once the
			// timeline reaches that step.
			TowerServer.OnEnteringStarted = delegate
			{
				TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
				BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.03.");
				Crosshair2D.Instance.SetEnabled(false);
				TextManager.THIS.AllowTextDisplay = false;
			};
			TowerServer.OnEnter = delegate
			{
				HandManager.THIS.Throw();
				BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.03.");
				BriraroAiManager.CURRENT.KillAllEnemies();
				Spawner.SetActive(false);
				// The play count is reset to 0 here. The other TowerTop3 stages test for 0 to
				// decide whether to run their hotswitch intro.
				LevelSetup.Instance.SwitchToFlowControl("LevelFlowControlLevel1");
				LevelSetup.CurrentLevelPlayCount = 0;
			};
		});
		ExecuteFunction((Action)delegate
		{
			TowerServer.Enterable = true;
		});
		ExecuteFunction((Action)delegate
		{
		});
		WaitUntilPlayerEntersTrigger(CanHotswitch);
		DisplayText(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.01.TAKE_IT_OVER"));
		SpawnEnemy(EnemyMan);
		Activate(Spawner);
		ExecuteFunction((Action)delegate
		{
			flow.SetHotswitchReady(true);
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant0.02.DON_T_KILL_THEM");
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				// The notification is re-shown only after a delay of 1.2 from this step.
				TeleportPower.Instance.DisplayTowerTopConstantNotification = true;
			}, 1.2f, true);
		});
		NewPhase().EndCondition(() => TowerServer.Entered);
		ExecuteFunction((Action)delegate
		{
		});
		Wait(1000f);
	}
}
