/*
 * Scripts an ambush that ends in a forced disconnect. Start queues timeline steps that fade in,
 * show a warning, and spawn two enemy groups one after the other. It then hides every gun pickup,
 * swaps out emissive materials, and plays a static-and-audio disconnect sequence before loading
 * the next level. The disconnectLoop and fadeofdisconnectLoop fields are filled by one queued step
 * and read by later ones, so those later steps must stay after it.
 */
using System;
using System.Linq;
using UnityEngine;
using Utilities.CameraEffects;

public class TirAlleyFlowControl : LevelTimeline
{
	public GameObject EnemiesToSpawn;
	public GameObject EnemiesToSpawn2;
	public GameObject BlockRestart;
	public Material Concrete;
	public GameObject navMeshObstacle;

	/// <summary>
	/// Holds the audio source that PlayClip returns for the looping disconnect clip. Later steps
	/// add fade components to this source's game object.
	/// </summary>
	private AudioSource disconnectLoop;
	private AudioFadeIn fadeofdisconnectLoop;

	private void Start()
	{
		Init();
		Timeshift(0.1f, 1f);
		WaitRealtime(0.1f);
		StandardFadeIn();
		DisplayText(LocalizationAccessHelperExtensions.T("TirAlleyFlowControl.01.WRONG_TURN"));
		Wait(2.2f);
		ExecuteFunction((Action)delegate
		{
			flow.FadeOutAudioAndLeave("AnimatedTrack", 0.4f);
		});
		Wait(0.5f);
		Activate(navMeshObstacle);
		SpawnEnemy(EnemiesToSpawn);
		Wait(0.1f);
		// EnemiesToSpawn2 is spawned only after this count gate passes with a limit of 1.
		EnemyCountBelow(1);
		SpawnEnemy(EnemiesToSpawn2);
		KillemAllEnding();
		ExecuteFunction((Action)delegate
		{
			flow.EndPlayingReplay();
			flow.Activate(BlockRestart);
		});
		Interpolator("StaticPunch");
		ExecuteFunction((Action)delegate
		{
			GunPickup[] gunPickups = UnityEngine.Object.FindObjectsOfType<GunPickup>();
			foreach (GunPickup gunPickup in gunPickups)
			{
				gunPickup.gameObject.SetActive(false);
			}
		});
		ExecuteFunction((Action)delegate
		{
			Renderer[] renderers = UnityEngine.Object.FindObjectsOfType<Renderer>();
			foreach (Renderer renderer in renderers)
			{
				// A renderer qualifies if any one of its materials has a name starting with this
				// prefix. Every slot is then replaced, matching or not, so a renderer with three
				// slots of which one matches ends with three Concrete slots.
				if (renderer.materials.Any((Material m) => m.name.StartsWith("numat white emission power 2 nofog")))
				{
					Material[] materials = renderer.materials;
					for (int j = 0; j < materials.Length; j++)
					{
						materials[j] = Concrete;
					}
					// Renderer.materials hands back an array copy, so the edited array must be
					// assigned back for the swap to take effect.
					renderer.materials = materials;
				}
			}
		});
		ExecuteFunction((Action)delegate
		{
			flow.AudioFadeOutSubmasterChannel(0.5f);
			disconnectLoop = AudioManager.Instance.PlayClip(AudioManager.AudioClips["DisconnectLooping"], null, 0f, AudioManager.Instance.mixerInterfaceSFX);
			// The component's target volume of 0.5 and fade time of 5 are set in the same step,
			// right after it is added.
			disconnectLoop.gameObject.AddComponent<AudioFadeIn>();
			fadeofdisconnectLoop = disconnectLoop.gameObject.GetComponent<AudioFadeIn>();
			fadeofdisconnectLoop.desiredVolume = 0.5f;
			fadeofdisconnectLoop.fadeinTime = 5f;
		});
		WaitRealtime(7f);
		Interpolator("StaticPunch");
		ExecuteFunction((Action)delegate
		{
			flow.PlayAudioClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, AudioManager.Instance.mixerInterfaceSFX);
		});
		WaitRealtime(0.2f);
		ExecuteFunction((Action)delegate
		{
			disconnectLoop.gameObject.AddComponent<AudioFadeOut>().fadeoutTime = 1f;
		});
		DisconnectPrompter(LocalizationAccessHelperExtensions.T("TirAlleyFlowControl.01.UNAUTHORIZED_ACCESS"));
		ExecuteFunction((Action)delegate
		{
			flow.PlayAudioClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, AudioManager.Instance.mixerInterfaceSFX);
		});
		Interpolator("StaticPunch");
		ExecuteFunction((Action)delegate
		{
			disconnectLoop.gameObject.AddComponent<AudioFadeIn>().fadeinTime = 0.5f;
		});
		// Together with the next wait, 3.5 of real-time waiting passes before the loop gets its
		// fade-out-and-destroy component.
		WaitRealtime(1.5f);
		WaitRealtime(2f);
		ExecuteFunction((Action)delegate
		{
			disconnectLoop.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 3f;
			flow.PlayDisconnectingSound();
		});
		Interpolator("DisconnectStaticFadeToBlack");
		WaitRealtime(8.5f);
		ExecuteFunction((Action)delegate
		{
			// The fade-to-black effect started above is stopped explicitly once 8.5 of real time
			// has passed.
			CameraEffectsManager.Instance["DisconnectStaticFadeToBlack"].Stop();
		});
		Interpolator("StaticPunch");
		WaitRealtime(0.2f);
		ExecuteFunction((Action)delegate
		{
		});
		Interpolator("StaticPunch");
		WaitRealtime(0.2f);
		// The view is built while Start runs, with cursor drawing turned off, and handed to
		// RunSHApp. The level load is queued as the last step after it.
		SHGUItempview sHGUItempview = new SHGUItempview();
		sHGUItempview.allowCursorDraw = false;
		RunSHApp(sHGUItempview);
		ImplementedAction(() => flow.LoadNextLevelWithTunnelsWithoutScramble());
	}
}
