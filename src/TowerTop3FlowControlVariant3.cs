/*
 * Runs the level-3 tower-top stage with the same reset and handler pattern as the level-1 and
 * level-2 stages, now with two bullets and a bloom adjustment. After the optional first-play
 * hotswitch intro and the level load, the player is teleported, EnemiesA spawns, both bullets
 * launch and Timeshift runs before the fade-in. The reset step points CurrentLevelInfo at
 * LevelFlowControlLevel3. EnemiesB and the Spawner follow behind count gates, and OnEnter resets
 * the play count and switches to LevelFlowControlLevel4.
 */
using Assets.Scripts.Utilities;
using SHReplays;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class TowerTop3FlowControlVariant3 : LevelTimeline
{
	public GameObject Spawner;

	public GameObject TeleportToLevel3;

	public GameObject PlayerLookatLevel3;

	public GameObject LogicLevel3;

	public HotswitchableObject TowerServer;

	public GameObject AutoHotswitchCamera;

	public GameObject AutoHotswitchEnemyTarget;

	public GameObject EnemiesA;

	public GameObject EnemiesB;

	public Bullet b1;

	public Bullet b2;

	private void Start()
	{
		Init();
		TextManager.THIS.AllowTextDisplay = true;
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			HotswitchIntoServer("TunnelsServerV5", false, 3f, 0.83f);
			ExecuteFunction(delegate
			{
				Crosshair2D.Instance.SetEnabled(false);
			});
		}
		WaitForLevelLoad();
		Activate(LogicLevel3);
		TeleportPlayer(TeleportToLevel3);
		MakePlayerLookAt(PlayerLookatLevel3);
		SpawnEnemy(EnemiesA);
		ExecuteFunction(delegate
		{
			// Both bullets are launched inside a queued step, so they fly only after the teleport.
			b1.LaunchInDirectionWithSpeed(new Vector3(1f, 0f, 0f), 6f);
			b2.LaunchInDirectionWithSpeed(new Vector3(1f, 0f, 0f), 6f);
		});
		Timeshift(0.2f);
		WaitRealtime(0.2f);
		// The fade argument is 0 when the hotswitch intro ran on a first play, and 1 otherwise.
		StandardFadeIn((LevelSetup.CurrentLevelPlayCount == 0) ? 0f : 1f);
		Interpolator("HotSwitchFov");
		// This is set directly in Start, ahead of every queued step; the delayed message and the
		// handlers replace it later.
		BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.02.");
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
			flow.SetHotswitchReady(false, 6f);
			TeleportPower.Instance.DisplayNextReadyNotification = false;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
			LevelSetup.CurrentGameKills = 0;
			TimeControl.forcedTimeScale = -1f;
			SHGUI.current.TurnBackgroundOff(false);
			flow.ReleasePlayerLookAt();
			LevelSetup.CurrentLevelInfo = new LevelInfo(LevelSetup.CurrentLevelInfo)
			{
				FlowControl = "LevelFlowControlLevel3"
			};
			// The delay factor of 6 matches SetHotswitchReady(false, 6f). A cooldownTime of 2 puts
			// the message at 12 and the notification 1 after that.
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				TextManager.DisplayQuick(LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.03.ONE_MORE_TIME"), 1f);
				BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.04.RETURN_TO_MAINFRAME");
				DelayedInvokeMarshal.Instance.Enqueue(delegate
				{
					TeleportPower.Instance.DisplayTowerTopConstantNotification = true;
				}, 1f, true);
			}, TeleportPower.Instance.cooldownTime * 6f, false);
			BriraroAiManager.CURRENT.ClearSpawnersList();
		});
		if (LevelSetup.CurrentLevelPlayCount == 0)
		{
			Interpolator("HotSwitchFov");
		}
		ExecuteFunction(delegate
		{
			// This runs 0.5 after the step is reached, so the camera's Bloom components are read
			// at that moment, not during Start.
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				Bloom[] components = CameraManager.Instance.StandardCamera.GetComponents<Bloom>();
				// The first Bloom component returned stays enabled and every later one is
				// disabled. With three components, the first stays on and the other two are turned
				// off; with none or one, nothing changes.
				bool isFirstBloom = true;
				Bloom[] blooms = components;
				foreach (Bloom bloom in blooms)
				{
					if (isFirstBloom)
					{
						isFirstBloom = false;
					}
					else
					{
						bloom.enabled = false;
					}
				}
			}, 0.5f, true);
		});
		TowerServer.OnEnteringStarted = delegate
		{
			TeleportPower.Instance.OverlayApp.DrawProgressbar = false;
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.02.");
			Crosshair2D.Instance.SetEnabled(false);
			TextManager.THIS.AllowTextDisplay = false;
		};
		// OnEnter resets CurrentLevelPlayCount to 0 before switching, as the OnEnter handlers in
		// the level-1 and level-2 stages also do.
		TowerServer.OnEnter = delegate
		{
			HandManager.THIS.Throw();
			Spawner.SetActive(false);
			LevelSetup.CurrentLevelPlayCount = 0;
			BriraroAiManager.CURRENT.KillAllEnemies();
			BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant3.02.");
			LevelSetup.Instance.SwitchToFlowControl("LevelFlowControlLevel4");
		};
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
			TeleportPower.Instance.OverlayApp.DrawProgressbar = true;
			Crosshair2D.Instance.CancelDisableHard();
			CameraManager.Instance.BlacknessCamera.enabled = false;
		});
		// EnemiesB waits for the first gate (limit 3), and the Spawner waits for the second.
		EnemyCountBelowWithSpawners(3);
		SpawnEnemy(EnemiesB);
		EnemyCountBelowWithSpawners(3);
		Activate(Spawner);
		ExecuteFunction(delegate
		{
			TowerServer.Enterable = true;
		});
		NewPhase().EndCondition(() => TowerServer.Entered);
		Wait(1000f);
	}
}
