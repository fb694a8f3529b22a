/*
 * Scripts a subway station level: an opening with black segue text and a stun tutorial prompt, a
 * fight against two spawned enemies and a spawner, then a long disconnect sequence. After the
 * kill-all ending it stores a subway flag in the save data, ends replay playback, blocks restart,
 * cuts power to both spawner doors, hides gun pickups and swaps emissive materials for concrete. A
 * looping disconnect sound is then layered with static effects before the next level loads.
 * disconnectLoop carries that looping AudioSource between later steps, so the steps that use it
 * must stay after the one that creates it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.CameraEffects;



public class LetelTest54_subway_station_redouxFlowControl : LevelTimeline {
	public GameObject enemyToSpawn1;
	public GameObject enemyToSpawn2;
	public GameObject blockRestart;
	public GameObject Spawner;
	public SpawnerDoorController door1;
	public SpawnerDoorController door2;

	public Material Concrete;

	private AudioSource disconnectLoop;
	private AudioFadeIn fadeofdisconnectLoop;

    // Start is called before the first frame update

    public override void Start(){
		base.Start();
		Init();
		WaitForLevelLoad();




		Timeshift(0.450f, 1.0f);
		WaitRealtime(0.450f);

		BlackSegway("LetelTest54_subway_station_redouxFlowControl.01.DDD_COME_WITH_US".T());

		WaitRealtime(0.700f);

		DisplayText("LetelTest54_subway_station_redouxFlowControl.02.HOW_ABOUT_DD_NO".T(), 0.3f);
		// The key name is read while Start runs, not when the tutorial step is reached, and is
		// passed as the prompt's argument.
		string t0Action = Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableKeyName("Action");
		RequestTutorialMessage("TUTORIAL_STUN_INPUT", "takedown", 0.0f,0.0f,t0Action);
		
		Wait(0.7f);
		
		 EnemyCountBelow(1);
		 ExecuteFunction(() => {
		 	// Shows the overlay on exactly the third play of this level and on later plays with
		 	// about a one-in-four chance (Random.value above 0.75). The first and second plays
		 	// show nothing.
		 	int pcount = flow.GetPlaycountOnCurrentLevel();
		 	if (pcount == 3 || (pcount > 3 && UnityEngine.Random.value > 0.75f)) {
				 flow.DisplayOverlayText("LetelTest54_subway_station_redouxFlowControl.03.MAYBE_THIS_TIME".T());
			 }
		 });
		SpawnEnemy(enemyToSpawn1);
		SpawnEnemy(enemyToSpawn2);
		Activate(Spawner);
		Wait(0.1f);

		EnemyCountBelow(1);
		WaitRealtime(0.1f);
		KillemAllEnding(true);


		ExecuteFunction(() => {
			SaveManager.Instance.SaveData["subway"] = true;
		});

		ExecuteFunction(() => {
			flow.EndPlayingReplay();
			flow.Activate(this.blockRestart);
		    door1.setPower(false);
		    door2.setPower(false);
		});

		Interpolator("StaticPunch");
		ExecuteFunction(() =>
		{
		    foreach (var w in FindObjectsOfType<GunPickup>())
		    {
		        w.gameObject.SetActive(false);
		    }
		});
		ExecuteFunction(() => {
			foreach(var r in FindObjectsOfType<Renderer>()) {
				// Only materials whose name starts with the full prefix, including "2 nofog",
				// count. A match replaces every slot on that renderer, edited on a copy and
				// assigned back.
				if (r.materials.Any((m) => m.name.StartsWith("numat white emission power 2 nofog"))) {
					var materials = r.materials;
					for (int i = 0; i < materials.Length; i++) {
						materials[i] = Concrete;
					}
					r.materials = materials;
				}
			}
		});
		
		ExecuteFunction(() => {
			flow.AudioFadeOutSubmasterChannel(0.5f);

			// The AudioFadeIn attached to the clip's object next gets a target volume of 0.5 and a
			// fade time of 5.
			disconnectLoop = AudioManager.Instance.PlayClip(AudioManager.AudioClips["DisconnectLooping"], null, 0f, AudioManager.Instance.mixerInterfaceSFX, 128, true, true);
			disconnectLoop.gameObject.AddComponent<AudioFadeIn>();
			fadeofdisconnectLoop = disconnectLoop.gameObject.GetComponent<AudioFadeIn>();
			fadeofdisconnectLoop.desiredVolume = 0.5f;
			fadeofdisconnectLoop.fadeinTime = 5f;
		});
		
		WaitRealtime(7.0f);
		Interpolator("StaticPunch");
		
		ExecuteFunction(() => {
			flow.PlayAudioClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, AudioManager.Instance.mixerInterfaceSFX);
		});
		
		WaitRealtime(0.2f);
		
		ExecuteFunction(() => {
			// Each later step adds a new fade component to the loop's object rather than reusing
			// the first, so several can sit on it at once.
			disconnectLoop.gameObject.AddComponent<AudioFadeOut>().fadeoutTime = 1f;
			
		});
		DisconnectPrompter("LetelTest54_subway_station_redouxFlowControl.01.UNAUTHORIZED_ACCESS".T());
		ExecuteFunction(() => {
			flow.PlayAudioClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, AudioManager.Instance.mixerInterfaceSFX);
		});
		
		Interpolator("StaticPunch");
		ExecuteFunction(() => {
			disconnectLoop.gameObject.AddComponent<AudioFadeIn>().fadeinTime = 0.5f;
		});

		// Together the two waits hold the following steps for 3.5 seconds of real time.
		WaitRealtime(1.5f);
		WaitRealtime(2.0f);
		ExecuteFunction(() => {
			disconnectLoop.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 3f;
			flow.PlayDisconnectingSound(4);
			
		});
		Interpolator("DisconnectStaticFadeToBlack");

		WaitRealtime(8.5f);
		ExecuteFunction(() => {
			// Stops the fade-to-black effect started 8.5 real-time seconds earlier.
			CameraEffectsManager.Instance["DisconnectStaticFadeToBlack"].Stop();
		
		});
		

		Interpolator("StaticPunch");
		WaitRealtime(0.2f);
		ExecuteFunction(() => {

		});

		Interpolator("StaticPunch");
		WaitRealtime(0.2f);
		
		// The view is built while Start runs; only running it as an app is a queued step.
		var temp = new SHGUItempview(0.1f);
		temp.allowCursorDraw = false;
		RunSHApp(temp, true, true);
		


		ImplementedAction(() => {
			return flow.LoadNextLevelWithTunnelsWithoutScramble();
		});
		
		
        
    }
}
