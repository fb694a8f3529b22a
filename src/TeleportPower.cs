/*
 * Runs the player's hotswitch skill. Each frame it counts down a cooldown and raycasts from the
 * camera for a possessable enemy or an enterable object. It shows particles, prompts and looping
 * sounds for that target, and on the skill input it possesses the target through PlayerActions.
 * The time field drives all of this: a negative value means ready, Use sets it to cooldownTime,
 * and the frame it crosses zero plays the ready cue. Awake creates the particle object that Update
 * toggles, and Start builds the hidden AppHotswitch overlay.
 */
using InputSystem;
using System;
using UnityEngine;

public class TeleportPower : MonoBehaviour
{
	public delegate void OnHotswitchDelegate();

	public static TeleportPower Instance = null;

	/// <summary>
	/// Static and post-incremented, so overlay names run "TeleportPower-1", "TeleportPower0", and
	/// so on across instances.
	/// </summary>
	private static int Index = -1;

	public AppHotswitch OverlayApp;

	public GameObject ParticlesPrefab;

	public GameObject Particles;

	public bool HotswitchUsed;

	private bool _soundSwitch;

	private float activeSound;

	private float activeUseInfo;

	/// <summary>
	/// Seconds of cooldown left; below zero the skill is ready. Starting at -1 makes it ready on
	/// the first frame without a ready cue, since the zero-crossing test needs a non-negative
	/// value.
	/// </summary>
	public float time = -1f;

	public float cooldownTime = 3f;

	public float EffectLength = 1f;

	private bool forceHotswitch;

	public bool IsHotswitching;

	public bool ShowEnding = true;

	public bool DisplayNextReadyNotification = true;

	private bool isNotificationVisible;

	private bool aimingAtServer;

	public bool DisplayTowerTopConstantNotification;

	public bool ForceDisplayHotswitchNotification;

	private AudioSource hotswitchActiveSound;

	private AudioSource hotswitchReadySound;

	public OnHotswitchDelegate OnHotswitch;

	public AudioSource hotswitchUsedStart;

	private void Awake()
	{
		TeleportPower.Instance = this;
		this.Particles = UnityEngine.Object.Instantiate<GameObject>(this.ParticlesPrefab);
		this.Particles.SetActive(false);
	}

	private void Start()
	{
		this.RecreateScrambleApp();
	}

	public void RecreateScrambleApp()
	{
        this.OverlayApp = (SHGUI.current.LaunchAppByName("AppHotswitch") as AppHotswitch);
        this.OverlayApp.Name = "TeleportPower" + TeleportPower.Index++;
        this.OverlayApp.hidden = true;
		this.OverlayApp.EffectLength = this.EffectLength;
		this.OverlayApp.dontDrawViewsBelow = false;
        this.OverlayApp.Scramble.Fill = 0f;
	}

	private void Update()
	{
		// Fires on exactly one frame: with time 0.01 and deltaTime 0.016 the test passes (0.01 >=
		// 0, -0.006 < 0), and by the next frame time is already negative. SetReady and Clear set
		// time to 0 so the next frame crosses; Clear also turns ShowEnding off, so no cue plays.
		if (this.time >= 0f && this.time - Time.deltaTime < 0f && this.ShowEnding)
		{
			if (this.DisplayNextReadyNotification && !PlayerActions.CURRENT.IsDead())
			{
				TextManager.DisplayQuick("TeleportPower.01.HOTSWITCH_READY".T(), 0.4f);
			}
			// Turning DisplayNextReadyNotification off hides the ready text for one cooldown only;
			// the ready sound still plays.
			this.DisplayNextReadyNotification = true;
			this.hotswitchReadySound = AudioManager.Instance.PlayClip(AudioManager.AudioClips["HOTSWITCH_READY"], null, 1f, AudioManager.Instance.mixerSfxUnscaledEnvironment, 50, true, false, true);
			this.hotswitchReadySound.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 1f;
		}
		this.time -= Time.deltaTime;
        // Reset every frame, so only this frame's GetEnemy call can set it.
        this.aimingAtServer = false;
        Vector3 a; 
        GameObject hitterObject = GetEnemy(out a);
        if (time < 0f)
        {

            // Runs only while no prompt is marked visible; once a prompt is set, the target must
            // be lost before this branch runs again.
            if (hitterObject != null && isNotificationVisible == false)
            {
                if(Particles.activeSelf == false) Particles.SetActive(true);
                Particles.transform.position = a;
                // activeUseInfo limits the prompt to once every 0.3 seconds of real time, which
                // keeps counting when the time scale changes.
                if (activeUseInfo < Time.realtimeSinceStartup)
                {
                    string useHotswitch = Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableKeyName("Use Skill");
                    activeUseInfo = Time.realtimeSinceStartup + 0.3f;
                    isNotificationVisible = true;
                    // On TowerTop3 without the constant notification, the flag is cleared again,
                    // so no prompt is set and the branch can repeat on later frames.
                    if (LevelSetup.CurrentLevelInfo.SceneFileName == "TowerTop3" && DisplayTowerTopConstantNotification == false)
                    {
                        isNotificationVisible = false;
                    }
                    else if (aimingAtServer && DisplayTowerTopConstantNotification)
                    {
                        TextManager.SetStaticUptitle(LocalizationManager.Instance.GetLocalized("HOTSWITCH_SERVER_INPUT", useHotswitch));
                        TextManager.SetStaticSubtitle(LocalizationManager.Instance.GetLocalized("HOTSWITCH_SERVER_INPUT", useHotswitch));
                    }
                    else
                    {
                        TextManager.SetStaticUptitle(LocalizationManager.Instance.GetLocalized("HOTSWITCH_INPUT", useHotswitch));
                        TextManager.SetStaticSubtitle(LocalizationManager.Instance.GetLocalized("HOTSWITCH_INPUT", useHotswitch));
                    }
                }

                // Any running active-target sound is faded before a new one is chosen. Briraro
                // targets always get a fresh loop; other targets only start one when none is held.
                if (hotswitchActiveSound != null && hotswitchActiveSound.gameObject != null)
                    AudioManager.Instance.FadeoutAndDestroy(hotswitchActiveSound.gameObject, 0.1f);

                if (hitterObject.GetComponent<BriraroAiController>() != null)
                    hotswitchActiveSound = AudioManager.Instance.PlayClip(AudioManager.AudioClips["HOTSWITCH_ACTIVE"], null, 0.2f, AudioManager.Instance.mixerSfxUnscaledEnvironment, 50, true);
                else if (hotswitchActiveSound == null)
                {

                    hotswitchActiveSound = AudioManager.Instance.PlayClip(AudioManager.AudioClips["HOTSWITCH_ACTIVE_PYRAMID"], null, 0.02f, AudioManager.Instance.mixerSfxUnscaledEnvironment, 50, true);
                }
            }
            else if (hitterObject == null)
            {
                // Losing the target hides the particles, clears a prompt that was shown, and fades
                // out and drops the active sound.
                if (Particles.activeSelf == true)
                    Particles.SetActive(false);
                if (isNotificationVisible)
                {
                    TextManager.SetStaticUptitle("");
                    TextManager.SetStaticSubtitle("");
                }
                isNotificationVisible = false;
                if (hotswitchActiveSound) AudioManager.Instance.FadeoutAndDestroy(hotswitchActiveSound.gameObject, 0.2f);
                hotswitchActiveSound = null;
            }
        }
        else
        {
            if (Particles.activeSelf == true)
                Particles.SetActive(false);
        }

        // The forced prompt is rewritten on every ready frame, replacing the text set above.
        if(time < 0f && ForceDisplayHotswitchNotification)
        {
            string useHotswitch = Assets.Scripts.SHGame.Instance.ControlsSettings.GetReadableKeyName("Use Skill");
            TextManager.SetStaticUptitle(LocalizationManager.Instance.GetLocalized("HOTSWITCH_INPUT", useHotswitch));
            TextManager.SetStaticSubtitle(LocalizationManager.Instance.GetLocalized("HOTSWITCH_INPUT", useHotswitch));
        }

        // On TowerTop3 with the constant notification on, the pyramid text fills the static lines
        // whenever no hotswitch prompt is visible.
        if (time < 0f && LevelSetup.CurrentLevelInfo.SceneFileName == "TowerTop3" && isNotificationVisible == false && DisplayTowerTopConstantNotification == true && PlayerActions.CURRENT.CanPerformActions())
        {
            TextManager.SetStaticUptitle("TeleportPower.02.HOTSWITCH_INTO_THE_PYRAMID".T());
            TextManager.SetStaticSubtitle("TeleportPower.03.HOTSWITCH_INTO_THE_PYRAMID".T());
        }


        bool HPInput = InputSystem.SHInput.hotswitch.GetInput().activate;
        // && binds tighter than ||, so forceHotswitch calls Use even when CanPerformActions is
        // false. Use still enforces the cooldown and a non-null target and shows its own message
        // otherwise. The prompts and the active sound are cleared on every press, hit or miss.
        if (PlayerActions.CURRENT.CanPerformActions() && HPInput || forceHotswitch)
        {
            this.Use(hitterObject, null);
            TextManager.SetUptitle("", true);
            TextManager.SetSubtitle("");
            isNotificationVisible = false;
            forceHotswitch = false;
            if (hotswitchActiveSound) AudioManager.Instance.FadeoutAndDestroy(hotswitchActiveSound.gameObject, 0.2f);
        }


    }

    public void SetReady()
	{
		this.time = 0f;
	}

	public GameObject GetEnemy(out Vector3 hitPoint)
	{
		GameObject result = null;
		hitPoint = Vector3.zero;
		// Environment is in the mask so that walls stop the 40-unit ray before any enemies behind
		// them.
		LayerMask layerMask = 1 << LayerMask.NameToLayer("Environment");
		layerMask |= 1 << LayerMask.NameToLayer("Enemies");
        layerMask |= 1 << LayerMask.NameToLayer("Hotswitchable");
        RaycastHit raycastHit = default(RaycastHit);
		if (Physics.Raycast(CameraManager.Instance.CurrentCameraTransform.position, CameraManager.Instance.CurrentCameraTransform.forward, out raycastHit, 40, layerMask))
		{
			// Enemy hits resolve to the PejAiBody controller's object, which is what Possess
			// receives. The hit point is only recorded here, so Hotswitchable hits leave it at
			// Vector3.zero.
			if (raycastHit.collider.transform.gameObject.layer == LayerMask.NameToLayer("Enemies"))
			{
				PejAiBody component = raycastHit.collider.gameObject.GetComponentInParent<PejAiBody>();
				HotswitchCrosshair.HotswitchState state = HotswitchCrosshair.Instance.State;
				// The availability highlight and the focus below are only shown while the skill is
				// ready.
				if (this.time < 0f && component != null)
				{
					component.AvailableHotswitchEffectFadeIn();
				}
				if (component != null && component.controller != null && component.controller.gameObject)
				{
					result = component.controller.gameObject;
				}
				hitPoint = raycastHit.point;
			}
			else if (raycastHit.collider.transform.gameObject.layer == LayerMask.NameToLayer("Hotswitchable"))
			{
				HotswitchableObject comp = raycastHit.collider.transform.gameObject.GetComponent<HotswitchableObject>();
				if (comp != null)
				{
					// Only enterable objects become a target and set aimingAtServer.
					if (comp.Enterable)
					{
                        aimingAtServer = true;
                        result = raycastHit.collider.transform.gameObject;
					}
				}
				if (this.time < 0f && comp != null)
				{
					comp.SetHotswitchFocus(true);
				}
			}
		}
		return result;
	}

	public void Use(GameObject enemy, Vector3? lookAtAfterHotswitchForced = null)
	{
		// The cooldown is checked first, so a missing target during cooldown reports not ready
		// rather than asking for a body.
		if (this.time < 0f)
		{
			if (enemy != null)
			{
				this.ShowEnding = true;
				TextManager.CleartaticSubtitle();
				TextManager.ClearStaticUptitle();
				Vector3 position = DampedCameraFollower.current.transform.transform.position;
				TutorialManager.CURRENT.SetPlayerKnowledge("HOTSWITCH", true);
				// The cooldown restarts and OnHotswitch fires only after Possess returns.
				PlayerActions.Possess(enemy, false, lookAtAfterHotswitchForced);
				this.time = this.cooldownTime;
				if (this.OnHotswitch != null)
				{
					this.OnHotswitch();
				}
				if(enemy.GetComponent<BriraroAiController>() != null)
					this.hotswitchUsedStart = AudioManager.Instance.PlayClip(AudioManager.AudioClips["HOTSWITCH_USED_START"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false);
                else
                    this.hotswitchUsedStart = AudioManager.Instance.PlayClip(AudioManager.AudioClips["HOTSWITCH_USED_START_PYRAMID"], null, 0.2f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false);
                this.HotswitchUsed = true;
			}
			else
			{
				TextManager.DisplayQuick("TeleportPower.04.CHOOOSE_A_BODY".T(), 0.4f);
			}
		}
		else
		{
			TextManager.DisplayQuick("TeleportPower.05.HOTSWITCH_NOT_READY".T(), 0.4f);
		}
	}

	public void OnDestroy()
	{
	}

	/// <summary>
	/// Takes the same path as Use, so a forced hotswitch is still refused during cooldown or
	/// without a target.
	/// </summary>
	public void ForceHotswitch(GameObject enemy, Vector3? lookAtAfterHotswitchForced = null)
	{
		this.Use(enemy, lookAtAfterHotswitchForced);
	}

	public void Clear()
	{
		this.time = 0f;
		this.ShowEnding = false;
	}

}
