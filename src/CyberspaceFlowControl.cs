/*
 * Runs the scripted steps of cyber sequences and switches the screen between the normal view and
 * an ASCII overlay. Step methods return Status.Running until their work is done and then return
 * Success. They keep their progress in instance fields, so each one must be called again until it
 * finishes. One-shot methods launch SHGUI apps, show a popup, or start and stop text recording.
 * Player blocking goes through the LevelFlowControl fetched in Start. PrepareAutoWalk must come
 * before AutoWalk, and AsciiFilter must come before TurnOffAsciiFilter. Overlay state is shared
 * statically through IsInAsciiOverlay, the cached overlay material and the popup.
 */
using Assets.Scripts.Utilities;
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Utilities.CameraEffects;
using Utilities.Replays;

public class CyberspaceFlowControl : MonoBehaviour
{
	/// <summary>
	/// Fetched in Start from the same GameObject, so a LevelFlowControl must sit beside this
	/// component for the blocking calls below to work.
	/// </summary>
	private LevelFlowControl baseControl;

	private AppLoadingTunnel frame;

	/// <summary>
	/// Splits CyberIntro into two phases: setup on the first call, then waiting for SHGUI to empty.
	/// </summary>
	private bool inTalking;

	private float asciiPower;

	private Vector3 awStart;

	private Transform awStop;

	private float awSpeed;

	private float awStopDist;

	private float walkingTimeElapsed;

	private float autoSinusTimeElapsed;

	/// <summary>
	/// Number of full sine cycles AutoSinus runs, since sin(2π·t) repeats once per unit of elapsed
	/// time.
	/// </summary>
	private int loopCounter = 2;

	private bool inSinus;

	private Vector3 autoSinusStartPosition;

	/// <summary>
	/// Static so the static PrepareForAsciiOverlay can kill the last popup created by ShowPopup.
	/// </summary>
	private static APPingamepopup popup;

	public AppAsciiGame asciiFilter;

	public static bool IsInAsciiOverlay;

	private static Material claconOverlayMaterial;

	/// <summary>
	/// Starts at 0, so an object with no children on the very first call gives Success at once.
	/// </summary>
	private float waitAfterGameObjectHasNoChildren;

	private void Awake()
	{
	}

	private void Start()
	{
		baseControl = GetComponent<LevelFlowControl>();
	}

	private void Update()
	{
	}

	/// <summary>
	/// talkingName must resolve through Type.GetType to a component type; that component is added
	/// to the LevelSetup object. Later calls keep returning Running until SHGUI has no queued and
	/// no visible views, then undo the blocks.
	/// </summary>
	public Status CyberIntro(string talkingName)
	{
		if (!inTalking)
		{
			HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;
			PlayerActions.CURRENT.allowPlayerRestart = false;
			Pause.Instance.MenuAllowed = false;
			baseControl.BlockPlayerActions(true);
			Type type = Type.GetType(talkingName);
			LevelSetup.Instance.gameObject.AddComponent(type);
			inTalking = true;
			SHGUI.current.OnScreen = true;
			CameraEffectsManager.Instance["SegwayIn"].Play();
			Shader.SetGlobalFloat("_AlphaDecayGlobal", 0f);
			Shader.SetGlobalFloat("_KaszetaRemovalX", 55f);
			Shader.SetGlobalFloat("_KaszetaRemovalY", 55f);
			GlobalShaderValueControl.Instance.GlobalKaszetaX = 55f;
			GlobalShaderValueControl.Instance.GlobalKaszetaY = 55f;
			return Status.Running;
		}
		if (SHGUI.current.viewQueue.Count == 0 && SHGUI.current.VisibleViewCount == 0 && inTalking)
		{
			CameraEffectsManager.Instance["SegwayIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
			inTalking = false;
			Pause.Instance.MenuAllowed = true;
			baseControl.BlockPlayerActions(false);
			PlayerActions.CURRENT.allowPlayerRestart = true;
			CameraManager.Instance.BlacknessFade = 0f;
			return Status.Success;
		}
		return Status.Running;
	}

	public Status DecyberAll()
	{
		// Each call adds a hundredth of the unscaled frame time, so the value reaches 1 after
		// about 100 seconds, roughly 6000 calls at 60 frames per second.
		if (asciiPower >= 1f)
		{
			return Status.Success;
		}
		asciiPower += Time.unscaledDeltaTime * 0.01f;
		Shader.SetGlobalFloat("_AlphaDecayGlobal", asciiPower);
		return Status.Running;
	}

	/// <summary>
	/// Does nothing while frame is null; otherwise it kills the frame and makes the UI camera
	/// background fully transparent.
	/// </summary>
	public void TurnOffFrame()
	{
		if (frame != null)
		{
			frame.Kill();
			GameObject.Find("UICamera").GetComponent<Camera>().backgroundColor = new Color(1f, 1f, 1f, 0f);
		}
	}

	/// <summary>
	/// Must run before AutoWalk, which reads awStop, awSpeed and awStopDist.
	/// </summary>
	public void PrepareAutoWalk(Transform end, float speed, float stoppingDistance)
	{
		awStart = PlayerController.Instance.gameObject.transform.position;
		awStop = end;
		awSpeed = speed;
		awStopDist = stoppingDistance;
	}

	public Status AutoWalk(bool blockLookAt)
	{
		Vector3 playerFlat = PlayerController.Instance.gameObject.transform.position;
		playerFlat.y = 0f;
		Vector3 targetFlat = awStop.position;
		targetFlat.y = 0f;
		// Heights are zeroed first, so only the horizontal gap to the target counts toward
		// arrival.
		float distanceToTarget = Vector3.Distance(playerFlat, targetFlat);
		// Arrival within 0.03 units clears the offset, releases walking and looking, and resets
		// the forced time scale.
		if (distanceToTarget < 0.03f)
		{
			PlayerController.Instance.MovementOffset = new Vector3(0f, 0f, 0f);
			baseControl.BlockPlayerWalking(false);
			if (blockLookAt)
			{
				baseControl.BlockPlayerLooking(blocked: false);
			}
			TimeControl.forcedTimeScale = -1f;
			return Status.Success;
		}
		Vector3 movement = (PlayerController.Instance.gameObject.transform.position - awStop.position).normalized;
		movement *= awSpeed;
		// Slows the walk near the target. With awStopDist 2, a gap of 3 gives factor 1 and a gap
		// of 0.5 gives 0.25. A gap of 0.1 gives 0.05, which is raised to the 0.15 floor so the
		// walk never stalls before reaching 0.03.
		movement *= Mathf.Clamp(Mathf.Clamp(distanceToTarget, 0f, awStopDist) / awStopDist, 0.15f, 1f);
		movement *= Time.unscaledDeltaTime;
		PlayerController.Instance.MovementOffset = movement;
		baseControl.BlockPlayerWalking(true);
		if (blockLookAt)
		{
			baseControl.BlockPlayerLooking(blocked: true);
		}
		walkingTimeElapsed += Time.unscaledDeltaTime;
		// Time is forced to half speed while walking; the movement uses unscaled time, so its pace
		// is unaffected.
		TimeControl.forcedTimeScale = 0.5f;
		return Status.Running;
	}

	public Status AutoSinus(float amplitude, float speed, bool record = false)
	{
		if (!inSinus)
		{
			autoSinusStartPosition = PlayerController.Instance.transform.position;
			if (record)
			{
				StartTextRecording("TunnelsPiPiramidaTease");
			}
			inSinus = true;
		}
		// With loopCounter 2 the sway ends once elapsed time passes 2, after two full cycles.
		if (autoSinusTimeElapsed > (float)loopCounter)
		{
			if (record)
			{
				StopTextRecording();
			}
			inSinus = false;
			return Status.Success;
		}
		autoSinusTimeElapsed += Time.unscaledDeltaTime * speed;
		baseControl.BlockPlayerWalking(true);
		baseControl.BlockPlayerLooking(blocked: true);
		// Only z moves: z = start + sin(2π·t)·amplitude. With amplitude 0.5, t = 0.25 gives +0.5
		// and t = 0.75 gives −0.5.
		PlayerController.Instance.transform.position = new Vector3(autoSinusStartPosition.x, autoSinusStartPosition.y, autoSinusStartPosition.z + Mathf.Sin(autoSinusTimeElapsed * ((float)Math.PI * 2f)) * amplitude);
		return Status.Running;
	}

	public void ShowPopup(string text)
	{
		popup = new APPingamepopup(text, SHAlign.Center, twenkle: false)
		{
			moveToTop = true,
			waitBeforeDisplay = 0f
		};
		popup.SetInteractable(interactable: false);
		popup.allowCursorDraw = false;
		SHGUI.current.AddViewOnTop(popup);
	}

	public void AsciiIntro()
	{
		SHGUI.current.TurnBackgroundOn(true);
		HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;
		// The queued delegate captures recorded; after 5 unscaled seconds it kills that app and
		// launches AppAsciiGame.
		APPplayrecordedtext recorded = SHGUI.current.LaunchAppByName("APPplayrecordedtext") as APPplayrecordedtext;
		DelayedInvokeMarshal.Instance.Enqueue(delegate
		{
			CameraEffectsManager.Instance["TextPunch"].Play();
			recorded.Kill();
			SHGUI.current.TurnBackgroundOff(false);
			(SHGUI.current.LaunchAppByName("AppAsciiGame") as AppAsciiGame).overrideFadeInSpeed = float.MaxValue;
		}, 5f, unscaledTime: true);
		recorded.overrideFadeInSpeed = float.MaxValue;
	}

	public void AsciiFilter()
	{
		DepthOfField depthOfField = UnityEngine.Object.FindObjectOfType<DepthOfField>();
		ReplayRecorder replayRecorder = UnityEngine.Object.FindObjectOfType<ReplayRecorder>();
		GlobalShaderValueControl.Instance.GlobalCloudMap = null;
		replayRecorder.CaptureWithPostProcesses = true;
		// Depth of field is enabled for every quality setting other than 0.
		if (Settings.Instance.QualitySettings != 0)
		{
			depthOfField.enabled = true;
		}
		Shader.SetGlobalFloat("_KaszetaRemovalX", 55f);
		Shader.SetGlobalFloat("_KaszetaRemovalY", 55f);
		GlobalShaderValueControl.Instance.GlobalKaszetaX = 55f;
		GlobalShaderValueControl.Instance.GlobalKaszetaY = 55f;
		HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;
		// Kept in asciiFilter so TurnOffAsciiFilter can kill it later.
		AppAsciiGame appAsciiGame = asciiFilter = new AppAsciiGame();
		SHGUI.current.AddViewAtBottom(appAsciiGame);
		SHGUI.current.OnScreen = true;
		appAsciiGame.overrideFadeInSpeed = float.MaxValue;
		((Behaviour)SHGUI.current.backgroundText).enabled = false;
		((Behaviour)ScreenCaptureToMonitorTexture.GetInstance("AsciiCapture")).enabled = true;
		((Behaviour)ScreenCaptureToMonitorTexture.GetInstance("MonitorCapture")).enabled = false;
		PrepareForAsciiOverlay();
	}

	public void TurnOffAsciiFilter()
	{
		asciiFilter.KillInstant();
		PrepareForNormalOverlay();
		SHGUI.current.OnScreen = false;
		((Behaviour)SHGUI.current.backgroundText).enabled = true;
	}

	public static void PrepareForAsciiOverlay()
	{
		IsInAsciiOverlay = true;
		// Only alpha changes: opaque here, transparent in PrepareForNormalOverlay; the colour
		// channels are kept.
		CameraManager.Instance.UICamera.backgroundColor = new Color(CameraManager.Instance.UICamera.backgroundColor.r, CameraManager.Instance.UICamera.backgroundColor.g, CameraManager.Instance.UICamera.backgroundColor.b, 1f);
		Shader.SetGlobalFloat("_OverlayMode", 1f);
		// Loaded from Resources once and cached in the static field for later switches.
		if (claconOverlayMaterial == null)
		{
			claconOverlayMaterial = Resources.Load<Material>("Fonts/claconOverlayCutoff");
		}
		SHGUI.current.backgroundText.material = claconOverlayMaterial;
		SHGUI.current.forgroundText.material = claconOverlayMaterial;
		if (popup != null)
		{
			popup.Kill();
		}
	}

	public static void PrepareForNormalOverlay()
	{
		IsInAsciiOverlay = false;
		CameraManager.Instance.UICamera.backgroundColor = new Color(CameraManager.Instance.UICamera.backgroundColor.r, CameraManager.Instance.UICamera.backgroundColor.g, CameraManager.Instance.UICamera.backgroundColor.b, 0f);
		Shader.SetGlobalFloat("_OverlayMode", 0f);
		SHGUI.current.backgroundText.material = null;
		SHGUI.current.forgroundText.material = null;
	}

	public void AsciiFilterShader()
	{
		CameraEffectsManager.Instance["TextPunch"].Play();
		SHGUI.current.ClearAndRemoveAll();
		// BlackMenuIn plays reversed now and forward again 0.1 unscaled seconds later.
		CameraEffectsManager.Instance["BlackMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
		CameraEffectsManager.Instance["LandingPunch"].Play();
		SHGUI.current.OnScreen = true;
		DelayedInvokeMarshal.Instance.Enqueue(delegate
		{
			CameraEffectsManager.Instance["BlackMenuIn"].Play();
		}, 0.1f, unscaledTime: true);
	}

	public void LaunchCyberApp(string appName)
	{
		SHGUI.current.LaunchAppByName(appName);
	}

	public void SpamWithText(string textPool)
	{
		// Goes through the static AppAsciiGame.Instance, not the asciiFilter field.
		AppAsciiGame.Instance.SpamWithText(textPool);
	}

	public void CyberDisplayText(string text)
	{
		AppAsciiGame.Instance.DisplayText(text);
	}

	public Status WaitUntilGameObjectHasNoChildren(GameObject gameobject)
	{
		if (gameobject.transform.childCount == 0)
		{
			waitAfterGameObjectHasNoChildren -= Time.unscaledDeltaTime;
			if (waitAfterGameObjectHasNoChildren > 0f)
			{
				return Status.Running;
			}
			return Status.Success;
		}
		// Any child resets the countdown, so Success needs 1.5 unscaled seconds in a row without
		// children.
		waitAfterGameObjectHasNoChildren = 1.5f;
		return Status.Running;
	}

	public void StartTextRecording(string fileToRecord)
	{
		// Silently does nothing when the scene has no TextRecorder.
		TextRecorder textRecorder = UnityEngine.Object.FindObjectOfType<TextRecorder>();
		if (textRecorder != null)
		{
			((Behaviour)textRecorder).enabled = true;
			textRecorder.SetFileName(fileToRecord);
			textRecorder.StartRecording();
		}
	}

	public void StopTextRecording()
	{
		TextRecorder textRecorder = UnityEngine.Object.FindObjectOfType<TextRecorder>();
		if (textRecorder != null)
		{
			textRecorder.EndRecording();
		}
	}
}
