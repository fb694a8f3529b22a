/*
 * Scripts a tower-top stage on LevelTimeline. Start lays out ordered steps that place the player,
 * reset replay, kill-count, server and HUD state, and spawn three enemy waves. Once the tracked
 * enemy count reaches zero, the steps play closing audio and load the next level. On the level's
 * first play, it first hotswitches into "TunnelsServerV5" and swaps the music. TowerServer's
 * callbacks are set directly in Start, and the server is kept non-enterable, so this stage ends on
 * kills rather than on entering it.
 */
using UnityEngine;
using UnityEngine.Video;
using Utilities.CameraEffects;
using SHReplays;


public class TowerTop3FlowControlVariant4 : LevelTimeline
{
	public GameObject Spawner;
	public GameObject LookAtLevel4;
	public GameObject TeleportToLevel4;
	public GameObject Level4LogicTowerTop;
	public HotswitchableObject TowerServer;
	public GameObject AutoHotswitchCamera;
	public GameObject AutoHotswitchEnemyTarget;

	public GameObject SecondEnemies;
	public GameObject ThirdEnemies;
	public GameObject FourthEnemies;

    public GameObject UltraPower;

	public GameObject PyramidCenter;


    private void Start()
    {
        Init();

        TextManager.THIS.AllowTextDisplay = true;


        // Only on the first play of this level (play count 0). Repeat plays skip the server
        // hotswitch and the music change.
        if (LevelSetup.CurrentLevelPlayCount == 0)
        {

            this.HotswitchIntoServer("TunnelsServerV5", true, 3f, 1.01f);
            this.ExecuteFunction(delegate ()
            {

                Crosshair2D.Instance.SetEnabled(false);
                AudioManager.Instance.FindObjectAndFade("audio: Music_pyramid", 0.05f, 0.2f, true, false);
                AudioManager.Instance.FindObjectAndFade("audio: R_Mus_6", 0.2f, 0f, true, true);
                AudioManager.Instance.PlayClip(AudioManager.AudioClips["MUSIC_7"], null, 1f, AudioManager.Instance.mixerMusic, 1, false, true, false);

            });

        }


        this.WaitForLevelLoad();

        Activate(this.Level4LogicTowerTop);


        PlayerController.Instance.Stop();


		this.TeleportPlayer(this.TeleportToLevel4);
        this.MakePlayerLookAt(this.LookAtLevel4);
        Timeshift(0.6f, 1);

        this.WaitRealtime(0.6f);


        this.StandardFadeIn(0f);


		// Runs as one step after the fade-in and resets this stage's state: the tower notification
		// goes off, TowerServer's entry flags are cleared, replay recording stops, the kill count
		// is zeroed and the teleport power is disabled.
		ExecuteFunction(()=>
		{
            TeleportPower.Instance.DisplayTowerTopConstantNotification = false;

			CameraEffectsManager.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);


            PlayerActions.CURRENT.KillsByJumping = true;
            PlayerActions.CURRENT.tempImmortality = false;
            TowerServer.Entered = false;
            TowerServer.EnteringStarted = false;

            BralarixRecorder.Current.enabled = false;
            SHReplaysManager.Instance.StopRecording(true);
            LevelSetup.CurrentGameKills = 0;

            TimeControl.forcedTimeScale = 0f;
            TeleportPower.Instance.OverlayApp.hidden = false;
            SHGUI.current.TurnBackgroundOff(false);
			// Copies the current LevelInfo with FlowControl swapped to "LevelFlowControlLevel4".
			// The other fields come from the copy constructor.
			LevelSetup.CurrentLevelInfo = new LevelInfo(LevelSetup.CurrentLevelInfo) { FlowControl = "LevelFlowControlLevel4" };
			flow.ReleasePlayerLookAt();

			BriraroAiManager.CURRENT.TextOnEnemyKill = "";
            TeleportPower.Instance.RecreateScrambleApp();
            TextManager.THIS.CreateSHGUITextView();
			

			TeleportPower.Instance.enabled = false;

            BriraroAiManager.CURRENT.ClearSpawnersList();


            flow.SetMaximumVerticalAngleOfPlayersHead(90f);

            AudioManager.Instance.AudioFadeInSubmasterChannel();


            HandManager.THIS.TurnWeaponVisibility(false);


        });


        this.Interpolator("StaticPunch");
        this.WaitRealtime(0.5f);
        this.Interpolator("HotSwitchFov");


        this.Interpolator("PersistentPulsowanie_0");


        // Assigned directly rather than through ExecuteFunction, so both handlers exist before any
        // queued step runs. OnEnteringStarted sets the localized kill text, and OnEnter releases
        // the player and calls HandManager.THIS.Throw.
        TowerServer.OnEnteringStarted = () =>
        {
            BriraroAiManager.CURRENT.TextOnEnemyKill = LocalizationAccessHelperExtensions.T("TowerTop3FlowControlVariant4.02.");
        };

        TowerServer.OnEnter = () =>
        {
            PlayerController.Instance.Unstop();

            HandManager.THIS.Throw();
        };



        this.ExecuteFunction(delegate ()
        {



            // The server stays non-enterable here, unlike the other tower variants, which end
            // their phase on TowerServer.Entered.
            TowerServer.Enterable = false;


            Crosshair2D.Instance.CancelDisableHard();

            CameraManager.Instance.BlacknessCamera.enabled = false;

            CameraEffectsManager.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);




        });


        this.WaitRealtime(0.5f);


        this.Activate(this.UltraPower);


        this.SpawnEnemy(FourthEnemies);

        this.SpawnEnemy(ThirdEnemies);

        this.SpawnEnemy(SecondEnemies);



        ExecuteFunction(() =>
        {
        });



        // Holds the timeline until EnemyCountBelowWithSpawners(1) is satisfied, that is, until the
        // count it tracks is zero.
        EnemyCountBelowWithSpawners(1);




        ExecuteFunction(() =>
        {



            AudioManager.Instance.FindObjectAndFade("audio: R_Mus_7", 0.2f, 0f, true, true);
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["UltraKillEnd"], null, 0.5f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false, false);
        });


        this.Interpolator("StaticPunch");


        this.WaitRealtime(0.1f);


        this.Interpolator("SegwayIn");


        ExecuteFunction(() =>
        {
            flow.LoadNextLevelInstant();
        });




        // Trailing wait after the instant level load, as at the end of the other tower variants.
        Wait(1000f);
    }


	private void FadeInExternalCamera()
	{
		this.flow.ExternalCameraFadeIn(1f);
	}

	
	private void ForceAutoHotswitch()
	{
		TeleportPower.Instance.ForceHotswitch(this.AutoHotswitchEnemyTarget, null);
	}
}
