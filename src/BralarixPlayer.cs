/*
 * Drives replay playback. While SHReplaysManager reports playback, Update reads keypad, scroll and
 * stick input each frame, turns it into a speed or a scrub target, wraps currentTime at the replay
 * or trim bounds and passes it to SetPlaybackTime, keeping the normalized result. StartPlayback
 * must run first: it hides or releases LanridorThis objects and creates the two ambient
 * AudioSources that UpdateAmbientSound writes every frame. StopPlayback fades those sources and
 * restores the scene. Trimming, capture and the APPeditreplay editing view all share currentTime,
 * the trim bounds, capturingReplay and Editing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Utilities;
using InControl;
using InputSystem;
using SHReplays;
using UnityEngine;
using Utilities.CameraEffects;
using Utilities.Replays;

public class BralarixPlayer : MonoBehaviour
{
	private enum Speed
	{
		Pause,
		HalfBack,
		HalfForward,
		Standard
	}

	public static BralarixPlayer Current;

	/// <summary>
	/// Signed rate applied in Update before its 0.75 factor. PlaybackControl keeps it in [-1, 1]
	/// while easing it back toward 1, but any speed mode other than Standard replaces it with
	/// speedManipulator, which has no bound.
	/// </summary>
	public float playbackSpeedMultiplier = 1f;

	private float wordDelay = 1f;

	public float currentTime;

	public float previousTime;

	public float currentNormalizedTime;

	private float effectIntensity = 0.5f;

	private bool showUI = true;

	private GameObject replayCamera;

	private List<CameraEffectsInterpolator> interpolatorResetList;

	private CameraEffectsInterpolator replayEffect;

	private Speed speedMode = Speed.Standard;

	private List<GameObject> piotredObjects;

	private Quaternion piotredCameraRotation;

	public GameObject playerBodyPrefab;

	private GameObject PlayerBody;

	public bool useGlassGhostMaterial;

	public Material glassGhostMaterial;

	public GameObject enemyMimicPrefab;

	private float currentWordDelay;

	private bool wordFlipper;

	private float floatyAxisX;

	private float floatyAxisY;

	/// <summary>
	/// Hold timer for scrubbing, counted down in real time only while no blend is running. While it
	/// is not negative, PlaybackControl keeps the speed at 0.
	/// </summary>
	private float playbackManipulationStyleTimer;

	private bool photoMode;

	public bool cachedphotoMode;

	private bool pause;

	/// <summary>
	/// Accumulated keypad speed. Keypad4 and Keypad6 move it by 0.2, Keypad1 and Keypad3 by 0.02,
	/// and pausing resets it to 0.
	/// </summary>
	private float speedManipulator;

	private List<GameObject> currentWeapon;

	/// <summary>
	/// The loop window in replay seconds when IsTrimmed and playTrimmed are both set. CaptureReplay
	/// reads trimStart whenever playTrimmed is set.
	/// </summary>
	public float trimStart = float.MinValue;

	public float trimEnd = float.MaxValue;

	/// <summary>
	/// While set, Update moves currentTime a quarter of the remaining gap toward targetTime each
	/// frame instead of adding frame time. For example, a gap of 0.1 shrinks to 0.075, then
	/// 0.05625, and so on until it is under 0.001.
	/// </summary>
	private bool targetPositionBlending;

	private float targetTime;

	public bool Editing;

	public bool playTrimmed;

	public bool HiddenWeapons;

	private bool playbackDirection = true;

	public APPeditreplay replayEditingApp;

	private float maxAmbientVolume = 0.1f;

	private float audioSpeed;

	public bool replayLooped;

	public int replayLoops;

	public bool forceSuper;

	private AudioSource replayAmbientForward;

	private AudioSource replayAmbientBackward;

	private AudioSource replayRewindAmbient;

	public bool capturingReplay;

	public bool playback => SHReplaysManager.Instance.Playback;

	public bool IsTrimmed { get; private set; }

	/// <summary>
	/// Publishes this instance as Current and caches the standard camera object. The screenshot
	/// key, PreprareSceneForPlayback and RestoreScene all read replayCamera, so they need Start to
	/// have run.
	/// </summary>
	private void Start()
	{
		Current = this;
		replayCamera = CameraManager.Instance.StandardCamera.gameObject;
		replayEffect = CameraEffectsManager.Instance["ReplayRewindUpdateExternally"];
		cachedphotoMode = MainDebug.hideUI;
		IsTrimmed = false;
	}

	private void LaunchEditingApp()
	{
		Editing = true;
		if (replayEditingApp != null)
		{
			replayEditingApp.Kill();
		}
		replayEditingApp = new APPeditreplay();
		SHGUI.current.AddViewOnTop(replayEditingApp);
		replayEditingApp.dontDrawViewsBelow = true;
		TextManager.THIS.Clear();
	}

	public static string ScreenShotName()
	{
		return $"{Application.dataPath}/screenshots/screenshot_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.png";
	}

	public float GetTrimmedLoopLength()
	{
		if (IsTrimmed)
		{
			// The 1.3333334 factor undoes the 0.75 factor that Update puts on every time step.
			return (trimEnd - trimStart) * 1.3333334f;
		}
		return SHReplaysManager.Instance.ReplayTotalTime * 1.3333334f;
	}

	private void Update()
	{
		if (!playback)
		{
			return;
		}
		UpdateAmbientSound();
		// Discarding a clip during a ReplayManager capture ends the capture, reports an upload
		// error to the editing view and reopens that view.
		if (SHInput.replays.GetInput().discardClip && ReplayManager.Instance.IsCapturing)
		{
			ReplayManager.Instance.EndCapture();
			UploadError();
			replayEditingApp.TurboFresh();
			capturingReplay = false;
			LaunchEditingApp();
		}
		// Wrapping runs before this frame's step is added. The time sent at the end can therefore
		// pass a bound by one step until the next frame wraps it.
		UpdateCurrentTimeAndCheckLooping();
		if (Input.GetKeyDown(KeyCode.F1) && MainDebug.active)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.F2) && MainDebug.active)
		{
			return;
		}
		if (!playback)
		{
			return;
		}
		// Editing is cleared once the editing view is gone or fading out, so the start-capturing
		// input can open a new view.
		if (replayEditingApp == null || replayEditingApp.fadingOut)
		{
			Editing = false;
		}
		if (SHInput.replays.GetInput().startCapturing && !Editing)
		{
			LaunchEditingApp();
		}
		if (Input.GetKeyDown(KeyCode.Keypad7))
		{
			showUI = !showUI;
			if (replayEditingApp != null)
			{
				replayEditingApp.hidden = !showUI;
			}
			MainDebug.hideUI = !showUI;
		}
		// Keypad5 always selects Pause with a zero manipulator, so time holds still. It stays that
		// way until Keypad8 restores Standard or another speed key changes the manipulator.
		if (Input.GetKeyDown(KeyCode.Keypad5))
		{
			pause = !pause;
			speedMode = Speed.Pause;
			speedManipulator = 0f;
		}
		// Starting from a zero manipulator, pressing Keypad6 twice gives a speed of 0.4. Keypad1
		// changes the value but keeps the current mode.
		if (Input.GetKeyDown(KeyCode.Keypad4))
		{
			speedMode = Speed.HalfBack;
			speedManipulator -= 0.2f;
		}
		if (Input.GetKeyDown(KeyCode.Keypad6))
		{
			speedMode = Speed.HalfForward;
			speedManipulator += 0.2f;
		}
		if (Input.GetKeyDown(KeyCode.Keypad1))
		{
			speedManipulator -= 0.02f;
		}
		if (Input.GetKeyDown(KeyCode.Keypad3))
		{
			speedMode = Speed.HalfForward;
			speedManipulator += 0.02f;
		}
		if (Input.GetKeyDown(KeyCode.Keypad8))
		{
			speedMode = Speed.Standard;
		}
		// Renders one frame of the replay camera into a 3840x2160 render texture, reads it into a
		// CPU texture and saves it as a PNG. The camera target and RenderTexture.active are
		// cleared before encoding so that later frames draw to the screen again.
		if (Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			int captureWidth = 3840;
			int captureHeight = 2160;
			float captureScale = 1f;
			RenderTexture targetTexture = new RenderTexture(captureWidth, captureHeight, 24);
			replayCamera.GetComponentInChildren<Camera>().targetTexture = targetTexture;
			Texture2D texture2D = new Texture2D(captureWidth, captureHeight, TextureFormat.RGB24, mipChain: false);
			RenderTexture.active = targetTexture;
			replayCamera.GetComponentInChildren<Camera>().Render();
			texture2D.ReadPixels(new Rect(0f, 0f, captureWidth, captureHeight), 0, 0);
			TextureScale.Bilinear(texture2D, (int)((float)captureWidth * captureScale), (int)((float)captureHeight * captureScale));
			replayCamera.GetComponentInChildren<Camera>().targetTexture = null;
			RenderTexture.active = null;
			byte[] bytes = texture2D.EncodeToPNG();
			targetTexture.Release();
			UnityEngine.Object.Destroy(targetTexture);
			UnityEngine.Object.Destroy(texture2D);
			string screenShotPath = ScreenShotName();
			Directory.CreateDirectory(Path.GetDirectoryName(screenShotPath));
			File.WriteAllBytes(screenShotPath, bytes);
		}
		if (Input.GetKeyDown(KeyCode.Keypad9))
		{
			if (!HiddenWeapons)
			{
				SHReplaysManager.Instance.HideWeaponMimics();
				HiddenWeapons = true;
			}
			else
			{
				SHReplaysManager.Instance.ShowWeaponMimics();
				HiddenWeapons = false;
			}
		}
		// The first press creates the body, parented to the camera mimic with a reset local
		// transform. Later presses toggle whether it is active.
		if (Input.GetKeyDown(KeyCode.Keypad2))
		{
			if (PlayerBody == null)
			{
				PlayerBody = UnityEngine.Object.Instantiate(playerBodyPrefab);
				PlayerBody.transform.SetParent(SHCameraMimicObject.Current.MimicObject.transform);
				PlayerBody.transform.ResetLocalTransform();
			}
			else if (PlayerBody.activeSelf)
			{
				PlayerBody.SetActive(value: false);
			}
			else
			{
				PlayerBody.SetActive(value: true);
			}
		}
		// Leaving photo mode hands the mimic's camera back as the standard camera. photoMode also
		// hides the UI and turns off stick scrubbing in PlaybackControl.
		if (Input.GetKeyDown(KeyCode.Keypad0))
		{
			if (CameraManager.Instance.IsPhotoModeActive())
			{
				CameraManager.Instance.ExitPhotoMode();
				CameraManager.Instance.ReplaceStandardCamera(SHCameraMimicObject.Current.MimicComponent.Camera);
				photoMode = false;
			}
			else
			{
				CameraEffectsManager.Instance["ShowUptitle"].Play(Utilities.CameraEffects.PlayMode.Reversed);
				CameraEffectsManager.Instance["ShowSubtitle"].Play(Utilities.CameraEffects.PlayMode.Reversed);
				CameraManager.Instance.EnterPhotoMode();
				photoMode = true;
			}
			MainDebug.hideUI = photoMode;
		}
		EffectControl();
		float timeStep = 0f;
		// During capture, time advances a fixed 0.006 replay seconds per frame (0.008 x 1 x 0.75),
		// whatever the frame rate. The first wrap that happens while the editing view is open ends
		// the capture and starts the upload.
		if (capturingReplay)
		{
			playbackManipulationStyleTimer = -1f;
			playbackSpeedMultiplier = 1f;
			timeStep = 0.008f * playbackSpeedMultiplier * 0.75f;
			if (replayLooped && Editing)
			{
				capturingReplay = false;
				LevelFlowControl.StopCapturingReplay(forceEnd: true, LevelSetup.CurrentGameKills);
				replayEditingApp.UploadStarted();
			}
		}
		else
		{
			// previousTime holds the time before this frame's step, and UpdateAmbientSound turns
			// the difference into a rate.
			previousTime = currentTime;
			PlaybackControl();
			if (!targetPositionBlending)
			{
				timeStep = Time.unscaledDeltaTime * playbackSpeedMultiplier * 0.75f;
			}
			else
			{
				currentTime += (targetTime - currentTime) / 4f;
				if (Mathf.Abs(currentTime - targetTime) < 0.001f)
				{
					targetPositionBlending = false;
				}
				timeStep = 0f;
			}
		}
		currentTime += timeStep;
		currentWordDelay += timeStep;
		currentNormalizedTime = SHReplaysManager.Instance.SetPlaybackTime(currentTime);
    }
    
	/// <summary>
	/// Scales the last time change by 40, clamps it to [-1, 1] and moves audioSpeed an eighth of
	/// the way toward it. Positive values fade in the forward ambient and negative values the
	/// rewind ambient, and the magnitude sets the audio timescale. For example, a change of 0.0125
	/// gives 0.5, so from 0 audioSpeed becomes 0.0625 and the forward volume 0.00625.
	/// </summary>
	private void UpdateAmbientSound()
	{
		float a = Mathf.Clamp((currentTime - previousTime) * 40f, -1f, 1f);
		audioSpeed += (a - audioSpeed) / 8f;
		replayAmbientForward.volume = Mathf.Lerp(0f, maxAmbientVolume, Mathf.Clamp01(audioSpeed));
		replayAmbientBackward.volume = Mathf.Lerp(0f, maxAmbientVolume, Mathf.Clamp01(audioSpeed * -1f));
		AudioManager.Instance.CustomAudioTimescale = Mathf.Abs(audioSpeed);
	}

	/// <summary>
	/// Puts the player in the same state as Keypad5, but sets pause directly instead of toggling
	/// it.
	/// </summary>
	public void Pause()
	{
		pause = true;
		speedMode = Speed.Pause;
		speedManipulator = 0f;
	}

	/// <summary>
	/// Returning to Standard lets PlaybackControl's own ramp choose the speed again.
	/// </summary>
	public void Unpause()
	{
		pause = false;
		speedMode = Speed.Standard;
		speedManipulator = 0f;
	}

	private void PlaybackControl()
	{
		if (!targetPositionBlending)
		{
			playbackManipulationStyleTimer -= Time.unscaledDeltaTime;
		}
		float inputX = 0f;
		float inputY = 0f;

		// Input from every device is summed. Sticks other than keyboard/mouse are squared with
		// their sign kept, so half deflection adds 0.25.
		foreach (InputDevice device in InputManager.Devices)
		{
			inputX += device.Name == "Keyboard/Mouse" ? device.LeftStickX : Mathf.Pow(Mathf.Abs(device.LeftStickX), 2) * Mathf.Sign((float)device.LeftStickX);
            inputY += device.Name == "Keyboard/Mouse" ? device.LeftStickY : Mathf.Pow(Mathf.Abs(device.LeftStickY), 2) * Mathf.Sign((float)device.LeftStickY);
        }

        Vector2 mouseScrollDelta = Input.mouseScrollDelta;
		// With the default step, each unit of positive scroll sets a target 0.05 s back, or 0.01 s
		// back while LeftShift is held. The 0.5 s hold then keeps the speed at 0.
		if (!mouseScrollDelta.y.Equals(0f))
		{
			targetTime = currentTime - Input.mouseScrollDelta.y * 0.05f * ((!Input.GetKey(KeyCode.LeftShift)) ? 1f : 0.2f);
			targetPositionBlending = true;
			playbackManipulationStyleTimer = 0.5f;
		}
		// A reversed direction drops the smoothed axis to 0 so the ramp does not first have to
		// unwind the old direction.
		if (inputX > 0f && floatyAxisX < 0f)
		{
			floatyAxisX = 0f;
		}
		if (inputX < 0f && floatyAxisX > 0f)
		{
			floatyAxisX = 0f;
		}
		if (inputY > 0f && floatyAxisY < 0f)
		{
			floatyAxisY = 0f;
		}
		if (inputY < 0f && floatyAxisY > 0f)
		{
			floatyAxisY = 0f;
		}
		float rampStep = 0.01f;
		if (floatyAxisX < inputX)
		{
			floatyAxisX += rampStep;
		}
		else
		{
			floatyAxisX -= rampStep;
		}
		if (floatyAxisY < inputY)
		{
			floatyAxisY += rampStep;
		}
		else
		{
			floatyAxisY -= rampStep;
		}
		// The 0.01-per-frame ramp applies only when keyboard/mouse is the active device. Any other
		// active device uses the summed input directly.
		if (InputManager.ActiveDevice.Name != "Keyboard/Mouse")
		{
			floatyAxisX = inputX;
			floatyAxisY = inputY;
		}
		if (Mathf.Abs(inputX) < 0.05f)
		{
			floatyAxisX = 0f;
		}
		if (Mathf.Abs(inputY) < 0.05f)
		{
			floatyAxisY = 0f;
		}
		// X scrubs forward and Y backward by up to 0.075 s from currentTime. If both axes are
		// active, Y's target wins because it is assigned last.
		if (!floatyAxisX.Equals(0f) & !photoMode)
		{
			targetTime = currentTime + floatyAxisX * 0.075f;
			targetPositionBlending = true;
			playbackManipulationStyleTimer = 0.01f;
		}
		if (!floatyAxisY.Equals(0f) && !photoMode)
		{
			targetTime = currentTime - floatyAxisY * 0.075f;
			targetPositionBlending = true;
			playbackManipulationStyleTimer = 0.01f;
		}
		// The frame the hold timer crosses zero resets the speed to 0. After that the speed moves
		// 0.025 per frame toward 1 and reaches it in about 40 frames.
		if (playbackManipulationStyleTimer < 0f)
		{
			if (playbackManipulationStyleTimer + Time.unscaledDeltaTime > 0f)
			{
				playbackSpeedMultiplier = 0f;
			}
			if (playbackSpeedMultiplier < 1f)
			{
				playbackSpeedMultiplier += 0.025f;
			}
			else
			{
				playbackSpeedMultiplier -= 0.025f;
			}
			playbackSpeedMultiplier = Mathf.Clamp(playbackSpeedMultiplier, -1f, 1f);
		}
		else
		{
			playbackSpeedMultiplier = 0f;
		}
		// Any speed mode other than Standard overrides the ramp with speedManipulator. In Pause
		// that value is 0 unless Keypad1 has changed it since.
		if (speedMode != Speed.Standard)
		{
			switch (speedMode)
			{
			default:
				return;
			case Speed.HalfBack:
				playbackSpeedMultiplier = speedManipulator;
				return;
			case Speed.HalfForward:
				playbackSpeedMultiplier = speedManipulator;
				return;
			case Speed.Pause:
				break;
			}
			playbackSpeedMultiplier = speedManipulator;
		}
	}

	/// <summary>
	/// Sets effectIntensity to 0 while scrubbing backward, 1 while scrubbing forward and 0.5
	/// otherwise. With blendSpeed 1 each call jumps straight to the target.
	/// </summary>
	private void EffectControl()
	{
		if (targetPositionBlending)
		{
			if (targetTime < currentTime)
			{
				BlendEffectIntensityTo(0f, 1f);
			}
			else
			{
				BlendEffectIntensityTo(1f, 1f);
			}
		}
		else
		{
			BlendEffectIntensityTo(0.5f, 1f);
		}
		effectIntensity = Mathf.Clamp01(effectIntensity);
	}

	/// <summary>
	/// Moves the intensity 1/blendSpeed of the way toward v. The default of 60 closes about 1.7% of
	/// the gap per call.
	/// </summary>
	private void BlendEffectIntensityTo(float v, float blendSpeed = 60f)
	{
		effectIntensity += (v - effectIntensity) / blendSpeed;
	}

	/// <summary>
	/// Each active LanridorThis that is not in Cam mode is hidden and recorded for RestoreScene. If
	/// it has a GunPickup parent, that parent is hidden instead. Cam-mode objects release their
	/// mimic instead.
	/// </summary>
	public void PreprareSceneForPlayback()
	{
		piotredCameraRotation = replayCamera.transform.rotation;
		piotredObjects = new List<GameObject>();
		LanridorThis[] lanridors = FindObjectsOfType<LanridorThis>();
		for (int i = 0; i < lanridors.Length; i++)
		{
			if (!lanridors[i].gameObject.activeInHierarchy)
			{
				continue;
			}
			if (lanridors[i].mode != LanridorThis.PiotringMode.Cam)
			{
				GunPickup componentInParent = lanridors[i].gameObject.GetComponentInParent<GunPickup>();
				if (componentInParent != null)
				{
					piotredObjects.Add(componentInParent.gameObject);
					componentInParent.gameObject.SetActive(value: false);
				}
				else
				{
					piotredObjects.Add(lanridors[i].gameObject);
					lanridors[i].gameObject.SetActive(value: false);
				}
			}
			else
			{
				lanridors[i].ReleaseMimic();
			}
		}
		BriraroAiManager.CURRENT.CleanupAllEnemies();
		AIEnvironment.Instance.enabled = false;
	}

	/// <summary>
	/// Only recorded objects that carry a LanridorThis in Lightmapped mode on the object itself are
	/// reactivated. forward is read before the local rotation is reset, so the player faces where
	/// the replay camera last looked. Nulling the list makes a second call only zero the camera
	/// position.
	/// </summary>
	public void RestoreScene()
	{
		if (piotredObjects != null)
		{
			for (int i = 0; i < piotredObjects.Count; i++)
			{
				if (piotredObjects[i] != null)
				{
					LanridorThis lanridor = piotredObjects[i].GetComponent<LanridorThis>();
					if (lanridor != null && lanridor.mode == LanridorThis.PiotringMode.Lightmapped)
					{
						piotredObjects[i].SetActive(value: true);
					}
				}
			}
			piotredObjects = null;
			Vector3 forward = replayCamera.transform.forward;
			replayCamera.transform.localRotation = Quaternion.identity;
			PlayerController.Instance.transform.position = replayCamera.transform.position;
			PlayerLookater.MakePlayerLookAt(PlayerController.Instance.transform.position + forward * 10f);
		}
		replayCamera.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Setting targetTime to the wrapped time keeps an active blend from pulling time back across
	/// the loop point.
	/// </summary>
	private void ResetCustomManipulation()
	{
		previousTime = currentTime;
		targetTime = currentTime;
	}

	/// <summary>
	/// replayLooped is cleared on every call, so it reports only this call's wrap. With an active
	/// trim and playTrimmed, going below trimStart jumps to trimEnd and going past trimEnd jumps to
	/// trimStart, so rewinding loops too. Otherwise out-of-range times go through
	/// CorrectPlaybackTime.
	/// </summary>
	public void UpdateCurrentTimeAndCheckLooping()
	{
		replayLooped = false;
		if (IsTrimmed && playTrimmed)
		{
			if (currentTime < trimStart)
			{
				currentTime = trimEnd;
				ResetCustomManipulation();
				replayLooped = true;
			}
			else if (currentTime > trimEnd)
			{
				currentTime = trimStart;
				ResetCustomManipulation();
				replayLooped = true;
			}
		}
		else if (currentTime < 0f)
		{
			currentTime = SHReplaysManager.Instance.CorrectPlaybackTime(currentTime);
			ResetCustomManipulation();
			replayLooped = true;
		}
		else if (currentTime > SHReplaysManager.Instance.ReplayTotalTime)
		{
			currentTime = SHReplaysManager.Instance.CorrectPlaybackTime(currentTime);
			ResetCustomManipulation();
			replayLooped = true;
		}
	}

	/// <summary>
	/// Stops recording without deleting the last recording, then switches the manager to playback.
	/// The forward ambient starts at full volume and the rewind ambient silent until
	/// UpdateAmbientSound takes over.
	/// </summary>
	public void StartPlayback()
	{
		PlayerActions.CURRENT.StopDeathCameraAnimation();
		PreprareSceneForPlayback();
		replayAmbientForward = AudioManager.Instance.PlayClip(AudioManager.AudioClips["ReplayAmbientForward"], null, maxAmbientVolume, AudioManager.Instance.mixerInterfaceAmbience, 128, looped: true);
		replayAmbientBackward = AudioManager.Instance.PlayClip(AudioManager.AudioClips["ReplayAmbientRewind"], null, 0f, AudioManager.Instance.mixerInterfaceAmbience, 128, looped: true);
		SHReplaysManager.Instance.StopRecording(deleteLast: false);
		SHReplaysManager.Instance.StartPlayback();
	}

	/// <summary>
	/// Update stops calling UpdateAmbientSound once playback is false, so the -1 timescale written
	/// here stays in place.
	/// </summary>
	public void StopPlayback()
	{
		SHReplaysManager.Instance.StopPlayback();
		if (replayAmbientForward != null)
		{
			AudioManager.Instance.FadeoutAndDestroy(replayAmbientForward.gameObject, 1f);
		}
		if (replayAmbientBackward != null)
		{
			AudioManager.Instance.FadeoutAndDestroy(replayAmbientBackward.gameObject, 1f);
		}
		AudioManager.Instance.CustomAudioTimescale = -1f;
		RestoreScene();
	}

	/// <summary>
	/// Clears the overlay and shows one word: SUPER in the thin font or HOT in the bold one, each
	/// with its own clip.
	/// </summary>
	public void DisplaySuperOrHot(bool super)
	{
		List<OverlayWord> list = new List<OverlayWord>();
		AudioClip clip = AudioManager.AudioClips["Sounds/Source/super2"];
		AudioClip clip2 = AudioManager.AudioClips["Sounds/Source/hot2"];
		for (int i = 0; i < 1; i++)
		{
			if (super)
			{
				list.Add(new OverlayWord("SUPER").SetAnimationType(TextOverlayAnimationTypes.NoEffect).SetFont(TextOverlayFonts.RobotoThin).SetAudio(clip)
					.SetColor(Color.white));
			}
			else
			{
				list.Add(new OverlayWord("HOT").SetAnimationType(TextOverlayAnimationTypes.NoEffect).SetFont(TextOverlayFonts.RobotoBold).SetAudio(clip2).SetColor(Color.white));
			}
		}
		TextManager.THIS.Clear();
		TextManager.Display(list.ToArray());
	}

	/// <summary>
	/// Rewinds to trimStart if playTrimmed is set and to 0 otherwise. It then sets capturingReplay
	/// so Update uses the fixed capture step, and starts LevelFlowControl's capture 0.1 s later.
	/// </summary>
	public void CaptureReplay()
	{
		if (playTrimmed)
		{
			currentTime = trimStart;
			previousTime = trimStart;
		}
		else
		{
			currentTime = 0f;
			previousTime = 0f;
		}
		replayLoops = 0;
		capturingReplay = true;
		DelayedInvokeMarshal.Instance.Enqueue(LevelFlowControl.StartCapturingReplay, 0.1f);
	}

	/// <summary>
	/// Opens a window of length step at currentTime, or grows the existing window to include it.
	/// For example, a first mark at 2.0 gives 2.0 to 2.032, and a later mark at 5.0 moves trimEnd
	/// to 5.0. Nothing is marked on a wrapping frame, and the window is clamped to [0,
	/// ReplayTotalTime].
	/// </summary>
	public void MarkCurrentFrameForTrimming(float step = 32f / 1000f)
	{
		UpdateCurrentTimeAndCheckLooping();
		if (replayLooped)
		{
			return;
		}
		if (IsTrimmed)
		{
			if (currentTime < trimStart)
			{
				trimStart = currentTime;
			}
			if (currentTime > trimEnd)
			{
				trimEnd = currentTime;
			}
		}
		else
		{
			trimStart = currentTime;
			trimEnd = currentTime + step;
			IsTrimmed = true;
		}
		if (trimEnd > SHReplaysManager.Instance.ReplayTotalTime)
		{
			trimEnd = SHReplaysManager.Instance.ReplayTotalTime;
		}
		if (trimStart < 0f)
		{
			trimStart = 0f;
		}
	}

	/// <summary>
	/// With IsTrimmed false, looping ignores the bounds and the next mark opens a new window.
	/// </summary>
	public void ClearTrimming()
	{
		IsTrimmed = false;
		trimEnd = -1f;
		trimStart = -1f;
	}

	public bool AllowNextLevel()
	{
		return !capturingReplay && !Editing;
	}

	public void UploadFinished()
	{
		if (replayEditingApp != null)
		{
			replayEditingApp.UploadComplete();
		}
	}

	public void CaptureError()
	{
		if (replayEditingApp != null)
		{
			replayEditingApp.CaptureError();
		}
	}

	/// <summary>
	/// After the error is reported, the view is relaunched one second later. LaunchEditingApp kills
	/// the old view first.
	/// </summary>
	public void UploadError()
	{
		if (replayEditingApp != null)
		{
			replayEditingApp.UploadError();
			DelayedInvokeMarshal.Instance.Enqueue(delegate
			{
				LaunchEditingApp();
			}, 1f);
		}
	}
}
