/*
 * Runs the first-person player's per-frame actions and life cycle: attacking, throwing,
 * hold-to-restart, a forced look-at with gamepad rumble, the death sequence, and the hotswitch
 * that moves the player into an enemy or an object. Update is the hub: it checks restarting and
 * re-locks the cursor, stops when paused, steers a locked look, then stops for BlockPlayerActions
 * or non-living states before reading attack and throw input. The shared state field drives
 * everything else: Kill sets Dying, OnCameraDeathComplete sets Dead, and IsDead, CanPerformActions
 * and CanAttack read it to gate input and further deaths. Possess and PossessObject run as timed
 * sequences on DelayedInvokeMarshal with game time frozen, and their tweens use time-independent
 * updates. All of these delays read the static duration, which Teleport and TeleportScrambleEffect
 * also read. Static helpers reach the live instance through CURRENT.
 */
using UnityEngine;
using Assets.Scripts.Utilities;
using Holoville.HOTween;
using System;
using Utilities.CameraEffects;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RootMotion.FinalIK;
using SHReplays;
using URandom = UnityEngine.Random;
using PlayMode = Utilities.CameraEffects.PlayMode;
using InputSystem;

[Assets.Scripts.SHConsoleCommand(Object = "CURRENT")]
public class PlayerActions : MonoBehaviour
{
    //PUBLIC
    public static PlayerActions CURRENT;
    /// <summary>
    /// Passed to the weapon together with the crosshair ray on every attack.
    /// </summary>
    public LayerMask attackMask;
    /// <summary>
    /// Read by IsDead, IsReallyDead and CanPerformActions. Update and CheckRestarting branch on it,
    /// so anything that changes it changes which input is accepted.
    /// </summary>
    public PlayerState state;
    /// <summary>
    /// Holds the previous frame's attack input while Attack runs, because Update writes it only
    /// after calling Attack. CanAttack relies on this to reject held input for weapons that require
    /// a reclick.
    /// </summary>
    public bool lastFrameAttackWasPressed { get; private set; }
    private Ray firingRay;
    private InstantTimeShifter triggerPulledTimeShifter;
    /// <summary>
    /// Update sets its modifier to 0.2 on every frame the player is Dying.
    /// </summary>
    private SmoothInstantTimeShifter deathTimeShifter;
    public AudioClip deathSound;
    /// <summary>
    /// Makes Kill return early. Kill sets it so that a second kill is ignored while dying, and
    /// Possess holds it true for the length of the switch.
    /// </summary>
    public bool tempImmortality;
    /// <summary>
    /// Another early return in Kill, toggled by the Ultra console command.
    /// </summary>
    public bool ULTRA;
    public PlayerLookData ObjectInFrontOfPlayer;
    public LayerMask LookLayers;
    public ExactCyllinderCollisionChecker checker;
    public CustomCollider customCollider;
    /// <summary>
    /// Static, so it outlives this instance and is shared by every caller until ReleaseLookAt
    /// clears it. Update steers the view toward it while it is set.
    /// </summary>
    public static Transform lookTarget = null;
    /// <summary>
    /// When set, it overrides lookTarget as the point Update steers toward.
    /// </summary>
    private Vector3? lookLockPosition = null;
    /// <summary>
    /// Once Update has applied the forced look, it stops when this is true, so attack, throw and
    /// time-scale handling are skipped. Possess sets it for the length of the switch.
    /// </summary>
    public bool BlockPlayerActions = false;
    public bool KillsByJumping = true;
    /// <summary>
    /// Gates both attack and throw input in Update. Possess sets it back to true when the switch
    /// finishes.
    /// </summary>
    public bool CanPlayerAttack = true;
    /// <summary>
    /// Makes OnCameraDeathComplete freeze time instead of restarting the level or exiting to the
    /// menu.
    /// </summary>
    public bool WinOnDeath = false;
    /// <summary>
    /// Chooses how the abandoned host dies after a Possess: a queued body kill after 0.75 s, or a
    /// controller Kill after duration.
    /// </summary>
    public bool DropHostAfterHotswitch = true;
    /// <summary>
    /// Set in Awake when an object named "_SegwayOmni" exists. It disables antialiasing in Start
    /// and makes Update return at once, so no input is handled.
    /// </summary>
    public bool WydmuszkaMode = false;

    /// <summary>
    /// -1 picks a random death effect. Any other value n plays "PlayerDeathn" and also adds a 3.8 s
    /// fade-out to the death sound.
    /// </summary>
    public int ForceDeathInterpolator = -1;

    /// <summary>
    /// Multiplies the per-frame step of the forced look in Update.
    /// </summary>
    public float ForcedLookSpeed = 1f;
    /// <summary>
    /// Static call count for SwitchPositionsWithEnemy; its parity picks which of the two cached
    /// enemies is active.
    /// </summary>
    static int counter = 0;

    //PRIVATE
    private const int PressedButtonFlag = 4;
    /// <summary>
    /// Filled on each FindAndDestroyAllMusic call and kept only as that method's scratch array.
    /// </summary>
    GameObject[] allGameObjects;
    float lookingSpeed;
    private float zoomLevel = 0f;
    public LayerMask teleportLayers;
    private bool showModsOnlyOnce = false;
    /// <summary>
    /// Counts unscaled seconds while restart is held, and is reset on release or when a no-restarts
    /// modifier refuses the restart.
    /// </summary>
    private float restartPressTimer = 0f;
    /// <summary>
    /// True while restart input was held on the previous checked frame. It shows the hint only on
    /// the first held frame and clears the text on release.
    /// </summary>
    private bool restartButtonPressed = false;
    /// <summary>
    /// Cleared right after a restart is issued, so later frames cannot trigger another one. Kill
    /// also reads it to decide whether to show the instant-restart subtitle.
    /// </summary>
    public bool allowPlayerRestart = true;
    /// <summary>
    /// Update skips CheckRestarting until this reaches zero. Starting at 2, the first two frames
    /// that reach it only decrement it, and the third frame checks restarting.
    /// </summary>
    private int restartDelayCounter = 2;

    //RESTARTING 
    private AnimationState deathAnimState;

    /// <summary>
    /// Static lookups cached by SwitchPositionsWithEnemy. Unity's null check also treats destroyed
    /// objects as null, so they are looked up again after a scene change.
    /// </summary>
    static GameObject enemy = null;
    static GameObject enemyx = null;

    //THROW STANDS
    Tweener deathMovement;
    AudioSource playerDyingFadeOut;
    public GameObject EnemyPrefab;
    /// <summary>
    /// Seconds of holding needed to restart while alive; the on-screen hint is shown for 1.5 times
    /// this, about 0.975 s.
    /// </summary>
    float restartButtonPressTimeRequired = 0.65f;
    /// <summary>
    /// Static timing base shared by Possess (which sets 0.5), PossessObject (which sets 1.5),
    /// Teleport's tweens and TeleportScrambleEffect's delays. It keeps whichever value was set
    /// last, so a teleport after a PossessObject runs for 1.5 s.
    /// </summary>
    public static float duration = 0.5f;

    /// <summary>
    /// Registers this object as CURRENT, so the last PlayerActions to wake wins. It creates the
    /// time shifters, loads the death sound, resets state, and wires the collision handler that can
    /// kill the player.
    /// </summary>
    private void Awake()
    {
        //INIT
        CURRENT = this;

        //PLAYERACTIONS
        triggerPulledTimeShifter = TimeControl.GetNewAsymmetricSmoothLinearInstantTimeShifter(0.05f, 1f);
        // Created with a modifier of 0; Update raises it to 0.2 only while the player is Dying.
        deathTimeShifter = TimeControl.GetNewSmoothInstantTimeShifter(0);

        // Overwrites any clip assigned in the inspector with the clip from AudioManager's table.
        deathSound = AudioManager.AudioClips["Sounds/Source/player_death"];

        state = PlayerState.None;
        lastFrameAttackWasPressed = false;

        // Mode detection by scene content: the presence of this named object alone switches the
        // whole component into the inert mode.
        if (GameObject.Find("_SegwayOmni") != null)
        {
            WydmuszkaMode = true;
        }

        //KAMIKAZE
        customCollider = gameObject.GetComponentInChildren<CustomCollider>();
        // Any collision the child CustomCollider reports kills the player. Kill's own guards
        // (immortality, godmode, ULTRA, state) are the only filter.
        customCollider.OnCollision += (go) =>
        {
            // The killer position is set 5 units back along the colliding body's normalized
            // velocity, so the death look turns toward where the object came from. The handler
            // expects each colliding object to carry a Rigidbody.
            this.Kill(go.transform.position - go.GetComponent<Rigidbody>().velocity.normalized * 5f);
        };
    }

    void Start()
    {
        //STOP ANTIALIASING ON WYDMUSZKA MODE
        if (WydmuszkaMode)
        {
            // Looks up the scene's Antialiasing image effect and switches it off in the inert
            // mode.
            FindObjectOfType<UnityStandardAssets.ImageEffects.Antialiasing>().enabled = false;
        }
    }



	// Update is called once per frame
	void Update ()
	{
        // In the inert mode nothing below runs: no modifier display, no restart check and no
        // input.
        if (WydmuszkaMode)
        {
            return;
        }

        // Shows the active gameplay modifiers once, on the first frame Update gets past the
        // inert-mode return.
        if (!showModsOnlyOnce)
        {
            GameplayModifiers.CURRENT.ShowActiveMods(false);
            showModsOnlyOnce = true;
        }

        // Runs before the pause gate, so hold-to-restart is still evaluated while paused, subject
        // to CheckRestarting's own GUI and replay checks.
        if (restartDelayCounter <= 0)
        {
            CheckRestarting();
        }
        else
        {
            restartDelayCounter--;
        }

        // Re-locks and hides the cursor when the skip button's flag bit is set, unless the player
        // is Dead. Any nonzero AND with PressedButtonFlag counts as pressed.
        if (Cursor.lockState != CursorLockMode.Locked)
        {
            if (((int)SHInput.general.GetInput().skipButton & PressedButtonFlag) > 0 && state != PlayerState.Dead)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }

        // Everything after this, including the forced look, is frozen while paused.
        if (Pause.PAUSED)
        {
            return;
        }

        //LockLook
        if (lookTarget != null || lookLockPosition != null)
        {
            //Get Desired Look Position
            var lookPosition = Vector3.zero;

            // When both are set, the locked position assigned next wins over the target transform.
            if (lookTarget != null)
            {
                lookPosition = lookTarget.position;
            }

            if (lookLockPosition != null)
            {
                lookPosition = lookLockPosition.Value;
            }

            //Calculate Look Determinants
            Vector3 look = lookPosition;
            // p is the point straight ahead of the camera at the same distance as the look point.
            // lookAt is the offset from that point to the desired one, so its direction is where
            // the view must turn.
            Vector3 p = transform.position + CameraManager.Instance.StandardCameraTransform.forward * Vector3.Distance(look, transform.position);
            Vector3 lookAt = look - p;

            var cameraDir = (lookAt).normalized;
            // Converts the right stick into a world direction in camera space. Its dot product
            // with cameraDir is positive when the stick pushes toward the target.
            var temp = Camera.main.gameObject.transform.TransformDirection(new Vector3(InControl.InputManager.ActiveDevice.RightStick.X, InControl.InputManager.ActiveDevice.RightStick.Y, 0));
            var currCamAngle = Vector3.Dot(temp, cameraDir);

            // Rumble grows with the angle still to turn and shrinks when the stick pushes toward
            // the target. The clamp and subtraction map the result onto 0..1. Example: 45° off
            // with the stick centred gives 0.5, clamped to 0.5, minus 0.1 gives 0.4, so the rumble
            // is (0.2, 0.4).
            var angleToPlayer = Vector3.Angle(Camera.main.gameObject.transform.forward, lookPosition - transform.position);
            var vibrationPower = (angleToPlayer / 90f);
            vibrationPower += -1f * currCamAngle;
            vibrationPower = Mathf.Clamp(vibrationPower, 0.1f, 1.1f);
            vibrationPower -= 0.1f;

            // Low-frequency motor gets half the power of the high-frequency motor.
            InControl.InputManager.ActiveDevice.Vibrate(vibrationPower / 2f, vibrationPower);
            lookingSpeed = angleToPlayer;
            // Each frame the look point moves from p toward the target by angle × unscaled delta ×
            // ForcedLookSpeed units, so the turn slows as it closes. Example: 30° with a 0.016 s
            // frame and speed 1 moves it 0.48 units.
            PlayerLookater.MakePlayerLookAt(p + lookAt.normalized * lookingSpeed * Time.unscaledDeltaTime * ForcedLookSpeed);
        }

        // Once the forced look has been applied, all player input is ignored while blocked.
        if (BlockPlayerActions)
        {
            return;
        }

        // Re-applied every frame while the modifier is on and the player can act: 0.40 with left
        // shift held, otherwise 0.03. When the player dies or wins it is no longer applied here.
        if (GameplayModifiers.CURRENT.PlayablePause)
        {
            if (CanPerformActions())
            {
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    TimeControl.forcedTimeScale = 0.40f;
                }
                else
                {
                    TimeControl.forcedTimeScale = 0.03f;
                }
            }
        }

        if (state == PlayerState.Dying)
        {
            // Keeps death slow-motion applied every frame of the Dying state.
            deathTimeShifter.CurrentTimeModifier = 0.2f;

            // While Dying, holding the skip button ends the frame here. Otherwise input is still
            // read, though CanAttack and CanThrow reject it because IsDead covers Dying.
            if (((int)SHInput.general.GetInput().skipButton & PressedButtonFlag) > 0)
            {
                return;
            }
        }
        else if (state == PlayerState.LevelWin)
        {
        }
        else if (state == PlayerState.Dead)
        {
            return;
        }
        else if (state == PlayerState.FadeOut)
        {
            return;
        }

        // INPUTS
        var inputData = SHInput.actions.GetInput();

        // Attack is called on every held frame. CanAttack then decides whether a weapon that
        // requires a reclick actually fires.
        if (inputData.attacking && CanPlayerAttack)
        {
            Attack();

            // Only on the first frame of a press is a short time shifter created.
            if (!lastFrameAttackWasPressed)
            {
                TimeControl.GetNewSimplifiedTimeShifter(0.05f, 0.2f);
            }

            // Written after Attack, so during the next frame's Attack the value means the button
            // was held on the previous frame.
            lastFrameAttackWasPressed = true;
        }
        else
        {
            lastFrameAttackWasPressed = false;
        }

        // Any throw press breaks a slow-motion jump, even when there is nothing to throw.
        if (inputData.throwing && CanPlayerAttack)
        {
            PlayerController.Instance.BreakSlomoJump();
            // A successful throw also marks the replay frame for a throw slowdown and appends "T"
            // to the action list.
            if (CanThrow())
            {
                HandManager.THIS.Throw();
                BralarixRecorder.Current.MarkCurrentFrameForSlowdownEvent(LanridorSlowdownEvent.Throw, false);
                AnalProbe.ActionListBuilder.Append("T");
            }
            // On any device other than keyboard and mouse, throwing with the takedown weapon while
            // the crosshair shows the hand also attacks.
            if (InControl.InputManager.ActiveDevice.Name != "Keyboard/Mouse" && HandManager.THIS.weapon.GetType() == typeof(TakedownWeapon) && Crosshair2D.Instance.GetCurrentType() == CrosshairType.Hand)
                Attack();
        }
    }

    /// <summary>
    /// Turns restart input into a restart. While playing, the button must be held longer than
    /// restartButtonPressTimeRequired. Once the player is dying, dead, fading out or has won, a
    /// single held frame restarts. No restart input is accepted while the SHGUI background is
    /// active, replay editing blocks interaction, or allowPlayerRestart is false.
    /// </summary>
    private void CheckRestarting()
    {
        // RESTARTING
        var restartingPressed = false;

        var canRestartingButMaybePressingButton = true;

        // These states skip the hold requirement and the hint.
        if (state == PlayerState.LevelWin || state == PlayerState.FadeOut || state == PlayerState.Dead || state == PlayerState.Dying)
        {
            canRestartingButMaybePressingButton = false;
        }

        if (SHInput.actions.GetInput().restarting && !SHGUI.current.Background.IsActive() && !APPeditreplay.interactionBlocked && allowPlayerRestart)
        {
            // In a non-playing state the restart fires on the same frame the input is seen.
            if (!canRestartingButMaybePressingButton)
            {
                restartingPressed = true;
            }

            // Uses unscaled time, so holding works at the same speed during slow motion or frozen
            // time.
            restartPressTimer += Time.unscaledDeltaTime;

            // The hint appears only on the first held frame while playing, replacing the main
            // text.
            if (!restartButtonPressed && canRestartingButMaybePressingButton)
            {
                TextManager.THIS.ClearOnlyMainText();
                TextManager.DisplayQuick("PlayerActions.01.V_HOLD_TO_RESTART".T(), restartButtonPressTimeRequired * 1.5f);
            }

            // Example: at 60 fps the timer passes 0.65 s on about the 40th held frame.
            if (restartPressTimer > restartButtonPressTimeRequired)
            {
                restartingPressed = true;
            }

            restartButtonPressed = true;
        }
        else
        {
            // On release after a hold, clears the hint and re-enables the crosshair.
            if (restartButtonPressed)
            {
                TextManager.THIS.ClearOnlyMainText();
                if (Crosshair2D.Instance != null)
                    Crosshair2D.Instance.SetEnabled(true);
            }

            restartButtonPressed = false;
            restartPressTimer = 0f;
        }

        if (restartingPressed)
        {
            // With restarts disabled, the attempt plays a static punch and resets the timer, so
            // another full hold is needed to try again.
            if (GameplayModifiers.CURRENT.noRestarts)
            {
                CameraEffectsManager.Instance["StaticPunch"].Play();
                restartPressTimer = 0f;
            }
            else
            {
                // After issuing the restart, further restarts are blocked. Holding left shift also
                // resets the level play count.
                LevelSetup.RestartLevel();
                allowPlayerRestart = false;
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    LevelSetup.LevelResetPlaycount();
                }
            }
        }
    }

    /// <summary>
    /// Kills the player as if the killer stood 2 units in front of the current camera, so the death
    /// look turns straight ahead.
    /// </summary>
    [Assets.Scripts.SHConsoleCommand(Alias = "sudoku", Autokill = true)]
    public void InstantKill()
    {
        Kill(CameraManager.Instance.CurrentCameraTransform.position + CameraManager.Instance.CurrentCameraTransform.forward * 2f);
    }

    /// <summary>
    /// Starts the death sequence. It returns without effect under godmode, tempImmortality or
    /// ULTRA, or when the player is already dying, dead, fading out or has won. Otherwise it sets
    /// tempImmortality and the Dying state, so later calls are ignored until something resets them.
    /// It then freezes control, plays the death effects and audio, and reports analytics.
    /// killerObjectPosition sets where the view turns and is recorded.
    /// </summary>
    public void Kill(Vector3 killerObjectPosition, bool switchToBlack = false)
    {
        if (MainDebug.godmodeActive)
        {
            return;
        }

        if (tempImmortality)
        {
            return;
        }

        if (ULTRA)
        {
            return;
        }

        if (!CanPerformActions()) {
            return;
        }

        if (!IsDead()) 
        {
            CommentaryManager.RegisterAction(CommentedAction.playerDied);
            Crosshair2D.Instance.TurnOffRenderers();
            Crosshair2D.Instance.CrosshairCamera.enabled = false;
            TextManager.THIS.ShowSubtitle("");

            // A forced index n selects the effect named "PlayerDeath" followed by n. Example: 2
            // selects "PlayerDeath2".
            if (ForceDeathInterpolator != -1)
            {
                CameraEffectsManager.Instance["PlayerDeath" + ForceDeathInterpolator].Play();
            }
            else
            {
                // Random.Range with int bounds excludes the upper bound, so this yields 0, 1 or 2.
                switch (URandom.Range(0, 3))
                {
                    case 0:
                        CameraEffectsManager.Instance["PlayerDeath0"].Play();
                        break;
                    case 1:
                        CameraEffectsManager.Instance["PlayerDeath1"].Play();
                        break;
                    case 2:
                        CameraEffectsManager.Instance["PlayerDeath2"].Play();
                        break;
                    default:
                        CameraEffectsManager.Instance["PlayerDeath0"].Play();
                        break;
                }
            }

            if (switchToBlack)
            {
                CameraEffectsManager.Instance["SwitchToBlack"].Play();
            }

            // Death
            PlayerLookater.MakePlayerLookAtTweened(killerObjectPosition, 1f);

            // Setting this first makes any later Kill call in the same death return at the
            // immortality check.
            tempImmortality = true;
            TimeControl.forcedTimeScale = 0.2f;
            state = PlayerState.Dying;
            HandManager.THIS.weapon.LaunchHideWeaponAnimationHackHackHack();

            var camAnimation = CameraManager.Instance.CameraAnimation;

            // The death clip is layered additively on layer 10 at weight 0.75 and plays once, over
            // the idle clip looping at one tenth speed.
            deathAnimState = camAnimation["PlayerCameraDeath"];

            var playerIdleAnimState = camAnimation["PlayerCameraIdle"];
            playerIdleAnimState.wrapMode = WrapMode.Loop;
            playerIdleAnimState.normalizedSpeed = 0.1f;

            deathAnimState.layer = 10;
            deathAnimState.enabled = true;
            deathAnimState.blendMode = AnimationBlendMode.Additive;
            deathAnimState.weight = 0.75f;
            deathAnimState.wrapMode = WrapMode.Once;

            camAnimation.Play("PlayerCameraIdle");
            camAnimation.Play("PlayerCameraDeath");

            // Stops the controller and disables it and every CameraLook beneath the player, so
            // neither movement nor mouse look acts during death.
            gameObject.GetComponent<PlayerController>().Stop();
            gameObject.GetComponent<PlayerController>().enabled = false;
            foreach (var cameraLook in gameObject.GetComponentsInChildren<CameraLook>())
            {
                cameraLook.enabled = false;
            }

            URandom.Range(0, 5);

            if (TeleportPower.Instance != null)
            {
                TeleportPower.Instance.OverlayApp.Kill();
            }

            // The instant-restart subtitle is shown only if a restart was not already issued.
            if (allowPlayerRestart)
            {
                TextManager.THIS.ShowSubtitle("SUBTITLE_INSTARESTART_INPUT");
            }

            GlowHitter.HitDieHard();

            // The returned source is kept so that, when a death effect is forced, a 3.8 s fade-out
            // can be attached to it.
            playerDyingFadeOut = AudioManager.Instance.PlayClip(deathSound, null, 0.7f, AudioManager.Instance.mixerInterfaceSFX);

            if (ForceDeathInterpolator != -1)
            {
                playerDyingFadeOut.gameObject.AddComponent<AudioFadeOut>().fadeoutTime = 3.8f;
            }

            // Fades out every scene object whose name marks it as music.
            FindAndDestroyAllMusic();

            if (MainDebug.AnalyticsActive)
            {
                AnalProbe.CurrentPlaythrough.X = transform.position.x;
                AnalProbe.CurrentPlaythrough.Y = transform.position.y;
                AnalProbe.CurrentPlaythrough.Z = transform.position.z;
                AnalProbe.CurrentPlaythrough.FacingRotation = Vector3.Angle(transform.forward, Vector3.forward);

                AnalProbe.CurrentPlaythrough.KillerX = killerObjectPosition.x;
                AnalProbe.CurrentPlaythrough.KillerY = killerObjectPosition.y;
                AnalProbe.CurrentPlaythrough.KillerZ = killerObjectPosition.z;

                // Attempt times are measured from LevelSetup's start marks in both game time and
                // real time.
                AnalProbe.CurrentPlaythrough.AttemptGametime = UnityEngine.Time.time - LevelSetup.GameTimeStartTime;
                AnalProbe.CurrentPlaythrough.AttemptRealtime = UnityEngine.Time.realtimeSinceStartup - LevelSetup.RealTimeStartTime;
                AnalProbe.CurrentPlaythrough.AttemptSuccessful = false;

                // FinishedBefore is true when the saved highest finished level has a higher index
                // than the current level.
                int currentLevel = LevelSetup.GetLevelIndexByID(LevelSetup.CurrentLevelInfo.ID);
                int finishedLevel = LevelSetup.GetLevelIndexByLevelName((string)SaveManager.Instance.GetValue("highestfinishedLevel", ""));
                AnalProbe.CurrentPlaythrough.FinishedBefore = finishedLevel > currentLevel;

                AnalProbe.PushProbeAsync(AnalProbe.CurrentPlaythrough);
            }
        }
    }

    /// <summary>
    /// Applies the same death and idle animation setup as Kill, then stops every clip on the camera
    /// animation.
    /// </summary>
    public void StopDeathCameraAnimation()
    {
        var camAnimation = CameraManager.Instance.CameraAnimation;

        deathAnimState = camAnimation["PlayerCameraDeath"];

        var playerIdleAnimState = camAnimation["PlayerCameraIdle"];
        playerIdleAnimState.wrapMode = WrapMode.Loop;
        playerIdleAnimState.normalizedSpeed = 0.1f;

        deathAnimState.layer = 10;
        deathAnimState.enabled = true;
        deathAnimState.blendMode = AnimationBlendMode.Additive;
        deathAnimState.weight = 0.75f;
        deathAnimState.wrapMode = WrapMode.Once;

        camAnimation.Stop();
    }

    /// <summary>
    /// Ends the death sequence by setting the Dead state. Unless WinOnDeath is set, it exits to the
    /// menu under the no-restarts modifier or restarts the level. With WinOnDeath it freezes game
    /// time at 0 instead.
    /// </summary>
    public void OnCameraDeathComplete()
    {
        state = PlayerState.Dead;

        if (!WinOnDeath)
        {
            if (GameplayModifiers.CURRENT.noRestarts)
            {
                Pause.Instance.ExitToMenu();
            }
            else
            {
                LevelSetup.RestartLevel();
            }
        }
        else
        {
            TimeControl.forcedTimeScale = 0f;
        }
    }

    /// <summary>
    /// Sets only the Dead state, with no restart, exit or time change.
    /// </summary>
    public void OnCameraDeathCompleteEndless()
    {
        state = PlayerState.Dead;
    }

    #region Position switching

    // NOTE This method implies that the player is in some sort of cage!!!!
    public static void SwitchPositionsWithEnemy()
    {
        // Cached after the first lookup; see the static fields.
        if (enemy == null)
            enemy = GameObject.Find("Enemy");

        GameObject player = GameObject.FindWithTag("Player");

        if (enemyx == null)
            enemyx = GameObject.Find("EnemyX");

        // Even counts activate "Enemy" and hide "EnemyX", odd counts do the reverse, and the count
        // is bumped afterwards. The swap below always uses the "Enemy" object.
        if (counter % 2 == 0)
        {
            enemy.SetActive(true);
            enemyx.SetActive(false);
        }
        else
        {
            enemy.SetActive(false);
            enemyx.SetActive(true);
        }

        counter += 1;

        // The player moves to the enemy's position raised 1.6 units.
        Vector3 newPlayerPos = enemy.transform.position;
        Vector3 newEnemyPos = player.transform.position;

        newPlayerPos.y += 1.6f;
        newEnemyPos.y -= 1.6f;

        player.transform.position = newPlayerPos;

        // Freezes the enemy in place by disabling its nav agent, AI controller, full-body IK and
        // animator. Before the AI is disabled, it is aimed at the player instantly.
        enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        enemy.GetComponent<BriraroAiController>().InstantAimAtTarget(player);
        enemy.GetComponent<BriraroAiController>().enabled = false;
        enemy.GetComponent<BriraroAiController>().Body.GetComponent<FullBodyBipedIK>().enabled = false;
        enemy.GetComponent<BriraroAiController>().Body.GetComponent<PejAiAnimator>().enabled = false;

        Vector3 enemyLookAt = enemy.transform.position;
        enemyLookAt.y += 1.6f;

        // The player is turned to the enemy's position raised 1.6 units, and the enemy faces the
        // player.
        PlayerLookater.MakePlayerLookAt(enemyLookAt);
        enemy.transform.LookAt(player.transform);
    }
    #endregion

    #region Possessing

    /// <summary>
    /// Hotswitch into a non-enemy object over 1.5 s. The view locks onto the object (or its
    /// HotswitchableObject target point), the player tweens there, and the screen is covered before
    /// the switch completes. The last step cancels all pending delayed invokes, freezes time and
    /// fires the object's enter hooks.
    /// </summary>
    public static void PossessObject(GameObject target)
    {
        LevelFlowControl.Instance.LockPlayerLookAt(target.transform, true);

        if (HandManager.THIS.weapon.GetComponentInChildren<Renderer>() != null)
        {
            HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;
        }

        // Sets the shared static duration, so the teleport, the delays below and any later
        // Teleport call use 1.5 s.
        duration = 1.5f;

        var targetPos = target.transform.position;

        // A HotswitchableObject redirects both the locked look and the destination to its
        // TargetPosition.
        if (target.GetComponent<HotswitchableObject>() != null) 
        {
            LevelFlowControl.Instance.LockPlayerLookAt(target.GetComponent<HotswitchableObject>().TargetPosition, true, 1f);
            targetPos = target.GetComponent<HotswitchableObject>().TargetPosition.position;
        }

        // Position-only move with withRotation false, so the zero look-at point is still used for
        // the rotation maths but never applied.
        Teleport(targetPos, Vector3.zero, false, EaseType.EaseInExpo);

        // Plays the realtime hotswitch effect backwards at four times speed.
        CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale = 4f;
        CameraEffectsManager.Instance["HotswitchRealtime"].Play(PlayMode.Reversed);

        TutorialManager.CURRENT.SetPlayerKnowledge("hotswitchObject", true);

        TextManager.THIS.Clear();

        // Marks the start of entry before any delay, so the hook runs on the same frame as the
        // possess call.
        var hotswitchableObjectTarget = target.GetComponent<HotswitchableObject>();
        if (hotswitchableObjectTarget != null)
        {
            hotswitchableObjectTarget.EnteringStarted = true;

            hotswitchableObjectTarget.OnEnteringStarted?.Invoke();
        }

        // At 0.925 × 1.5 ≈ 1.39 s a full-resolution SHGUI rect punches in and the blackness camera
        // turns on.
        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            //COVER SCREEN WITH CHARACTERS
            SHGUIrect blockScreenFlyingBytes = new SHGUIrect(0, 0, SHGUI.current.resolutionX, SHGUI.current.resolutionY, '0', '█', 2);
            blockScreenFlyingBytes.PunchIn();
            CameraManager.Instance.BlacknessCamera.enabled = true;
        }, duration * 0.925f);

        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            // Runs at the full 1.5 s and cancels every queued delayed invoke before firing the
            // hooks, so anything the OnEnter hook enqueues is not cancelled.
            DelayedInvokeMarshal.Instance.CancelAll();

            SHGUI.current.TurnBackgroundOn(true);
            SHGUI.current.KillAll();

            TimeControl.forcedTimeScale = 0;

            if (hotswitchableObjectTarget != null)
            {
                hotswitchableObjectTarget.Entered = true;

                hotswitchableObjectTarget.OnEnter?.Invoke();
            }
        }, duration * 1f);
    }

    /// <summary>
    /// Hotswitch into an enemy. It freezes game time and tweens the player into the enemy's head
    /// over duration (0.5 s) while the enemy is disabled and marked to die. At duration the enemy
    /// is moved to the player's old spot, the player's weapon goes to it, and control returns.
    /// Without targetEnemy it uses the scene's "Enemy". A target with no BriraroAiController goes
    /// to PossessObject.
    /// </summary>
    public static void Possess(GameObject targetEnemy = null, bool killEnemy = false, Vector3? lookAtAfterHotswitchForced = null)
    {
        duration = 0.5f;
        // Clearing KillsByJumping and setting tempImmortality makes Kill return early during the
        // switch; both are restored in the main delayed callback.
        CURRENT.KillsByJumping = false;
        CURRENT.tempImmortality = true;

        GameObject enemy = targetEnemy ?? GameObject.Find("Enemy");
        var pejAicontroller = enemy.GetComponent<BriraroAiController>();

        // The clear is queued with the current 0.5 s before any early return. The object path
        // therefore also clears it after 0.5 s, even though PossessObject then raises duration to
        // 1.5.
        TeleportPower.Instance.IsHotswitching = true;

        DelayedInvokeMarshal.Instance.Enqueue(() => 
        {
            TeleportPower.Instance.IsHotswitching = false;
        }, duration);

        if (pejAicontroller == null) 
        {
            PossessObject(targetEnemy);
            return;
        }

        // Input, look, actions and the weapon's visible mesh are all shut off until the main
        // callback.
        PlayerController.Instance.PlayerControlled = false;
        LevelFlowControl.Instance.BlockPlayerLooking(true);
        CURRENT.BlockPlayerActions = true;
        HandManager.THIS.weapon.GetComponentInChildren<Renderer>().enabled = false;

        TextManager.DisplayQuick("PlayerActions.02.S".T(), 0.5f);

        var enemyPos = enemy.transform.position;
        var player = GameObject.FindWithTag("Player");

        enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;

        // The enemy will be placed where the player stands now, 1.6 units lower.
        Vector3 newEnemyPos = player.transform.position;
        newEnemyPos.y -= 1.6f;

        UnityEngine.AI.NavMeshHit nmHit;
        UnityEngine.AI.NavMesh.SamplePosition(newEnemyPos, out nmHit, 20f, UnityEngine.AI.NavMesh.AllAreas);

        bool enemyAlive = true;
        pejAicontroller.InstantDetachPickups();

        // Game time stops for the switch. Teleport's tweens use time-independent updates, so the
        // player still moves.
        TimeControl.forcedTimeScale = 0;

        // Only the yaw is kept, after x and z are zeroed below, so the enemy ends up upright and
        // facing the player's old heading.
        var enemyRotationEuler  = player.transform.rotation.eulerAngles;

        // By default the player ends up looking 10 units along the enemy head's forward direction.
        // A forced point replaces this.
        var lookAtAfterHotswitch = pejAicontroller._animator.Head.transform.position + pejAicontroller._animator.Head.transform.forward * 10;

        if (lookAtAfterHotswitchForced != null)
        {
            lookAtAfterHotswitch = lookAtAfterHotswitchForced.Value;
        }

        Teleport(pejAicontroller._animator.Head.transform.position, lookAtAfterHotswitch, false, EaseType.EaseInExpo);

        enemyRotationEuler.x = 0;
        enemyRotationEuler.z = 0;

        if (LevelFlowControl.Instance.OverlayApp != null)
        {
            LevelFlowControl.Instance.OverlayApp.KillInstant();
        }

        // Reopens weapon pickup for the enemy after 0.1 s. Unity's null check skips this if the
        // enemy was destroyed.
        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            if (enemy != null)
            {
                pejAicontroller.canPickupWeapons = true;
            }
        }, 0.1f);

		pejAicontroller.Body.gameObject.GetComponent<MaterialSwitchEffectManager>().StartSwitchEffect();

        // The realtime hotswitch effect is replayed backwards only if it has run past 0.9.
        if (CameraEffectsManager.Instance["HotswitchRealtime"].Time > 0.9f)
        {
            CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale = 4f;
            CameraEffectsManager.Instance["HotswitchRealtime"].Play(PlayMode.Reversed);
        }

        // The scramble overlay starts at 0.75 × duration, 0.375 s with the 0.5 s set above.
        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            CURRENT.TeleportScrambleEffect();
        }, duration * 0.75f);

        // The player's recorders snapshot now, before the move, and again after the swap in the
        // main callback.
        DampedCameraFollower.SnapInstant();
        var playerRecorders = player.GetComponentsInChildren<LanridorThis>();
        for (int recorderIndex = 0; recorderIndex < playerRecorders.Length; recorderIndex++)
        {
            playerRecorders[recorderIndex].Record();
        }
        pejAicontroller.DisableBrickMode();

        // Main step at duration. It returns control and clears the temporary flags first, then
        // stops early if the enemy was destroyed. Otherwise it swaps positions and weapons and
        // snaps the enemy's animation state.
        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            PlayerController.Instance.PlayerControlled = true;
            CURRENT.BlockPlayerActions = false;
            LevelFlowControl.Instance.BlockPlayerLooking(false);
            CURRENT.KillsByJumping = true;
            CURRENT.tempImmortality = false;
            CURRENT.CanPlayerAttack = true;

            if (enemy == null)
            {
                return;
            }

            // The enemy's recorders capture it at its old spot before it is moved, and again after
            // setup.
            SHReplaysManager.Instance.InsertDelay(0.2f);

            var enemyRecorders = pejAicontroller.GetComponentsInChildren<LanridorThis>();

            for (int enemyRecorderIndex = 0; enemyRecorderIndex < enemyRecorders.Length; enemyRecorderIndex++)
            {
                enemyRecorders[enemyRecorderIndex].Record();
            }

            // Both the controller root and the body are placed, with the body getting yaw only.
            enemy.transform.position = newEnemyPos;
            enemy.transform.rotation = Quaternion.Euler(enemyRotationEuler);

            pejAicontroller.Body.gameObject.transform.position = newEnemyPos;
            var rotation = Quaternion.Euler(0, player.transform.rotation.eulerAngles.y, 0);
            pejAicontroller.Body.gameObject.transform.rotation = rotation;

            // The weapon the enemy dropped is kept in lastDroppedWeapon and later given to the
            // player.
            pejAicontroller.DropWeapon(removeFromTree: false, stun: false, attachToEnemy: false);
            var lastDroppedWeapon = pejAicontroller.GetLastDroppedWeapon();

            pejAicontroller.canPickupWeapons = false;
            // The player's weapon is handed over through its throwaway object. The branches place
            // it in the matching enemy socket and have the enemy pick it up.
            GameObject temp_weapon = HandManager.THIS.weapon.GetThrowawayGameObject();

            if (temp_weapon != null && temp_weapon.GetComponent<GunPickup>().enemyGunPrefab != null)
            {
                var gunPickup = temp_weapon.GetComponent<GunPickup>();

                // Melee case: the pickup is reset and shown at the melee socket. A damaged weapon
                // shatters instead of being picked up.
                if (gunPickup.enemyGunPrefab.GetComponent<MeleeWeaponPejAiWeapon>() != null)
                {
                    var simpleMeleeWeaponPickup = gunPickup as SimpleMeleeWeaponPickup;
                    gunPickup.used = false;
                    simpleMeleeWeaponPickup.DefaultMeshRenderer.enabled = true;
                    gunPickup.AvailablePickupEffectReset();
                    temp_weapon.transform.position = pejAicontroller._animator.MeleeWeaponSocket.position;
                    temp_weapon.transform.rotation = pejAicontroller._animator.MeleeWeaponSocket.rotation;

                    if (simpleMeleeWeaponPickup.IsDamaged)
                    {
                        simpleMeleeWeaponPickup.Shatter();
                    }
                    else
                    {
                        pejAicontroller.PickupWeapon(gunPickup.enemyGunPrefab, temp_weapon);
                        temp_weapon.SetActive(false);
                        GameObject.Destroy(temp_weapon);
                    }
                }
                else
                {
                    // Uses the socket matching the weapon type, or the melee socket when none
                    // exists.
                    var weaponSocket = pejAicontroller._animator.GetWeaponSocket(WeaponSocket.CheckWeaponType(gunPickup.enemyGunPrefab.GetComponent<PejAiWeapon>()));
                    if (weaponSocket != null)
                    {
                        temp_weapon.transform.position = weaponSocket.transform.position;
                        temp_weapon.transform.rotation = weaponSocket.transform.rotation;
                    }
                    else 
                    {
                        temp_weapon.transform.position = pejAicontroller._animator.MeleeWeaponSocket.position;
                        temp_weapon.transform.rotation = pejAicontroller._animator.MeleeWeaponSocket.rotation;
                    }

                    pejAicontroller.PickupWeapon(gunPickup.enemyGunPrefab, temp_weapon);
                    GameObject.Destroy(temp_weapon);
                }
            }
            else if (temp_weapon != null)
            {
                // A throwaway with no enemy weapon prefab just shatters at the melee socket.
                temp_weapon.transform.position = pejAicontroller._animator.MeleeWeaponSocket.position;
                temp_weapon.transform.rotation = pejAicontroller._animator.MeleeWeaponSocket.rotation;
                temp_weapon.GetComponent<GunPickup>().Shatter();
            }
            else
            {
                // With no throwaway, the enemy gets its default melee weapon.
                pejAicontroller.PickupWeapon(pejAicontroller.MeleeWeaponPrefab);
            }

            // Refreshes aim, forces full alertness and snaps the head so the enemy's pose is
            // settled on the first visible frame.
            pejAicontroller.SetBodyFocusToForward();
            pejAicontroller.RefreshAimTarget();

            pejAicontroller.animationAimTarget.position = pejAicontroller.aimTarget.position;

            pejAicontroller.ForceMaxWeaponAlertness();

            // NOTE Instantly turn the enemy head center screen
            pejAicontroller.StartLookingAt(player.transform); //Look forward
            pejAicontroller.StopLooking();
            pejAicontroller._animator.LookAtIK.ForceInstantLook();
            pejAicontroller._animator.Reset();

            enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

            // The enemy ends the switch stunned, with grounding updated after its nav agent is
            // back on.
            pejAicontroller.Stun();
            pejAicontroller.UpdateBrickGrounding();

            // The player loses its weapon before possibly receiving the host's dropped one.
            HandManager.THIS.RemoveWeapon(false, true);

            // If the host dropped a pickup, the player picks it up and its world object is hidden.
            // A Gun is emptied of ammo, and a throw is queued 0.1 s later. Without a dropped
            // weapon the player gets the takedown weapon.
            if (lastDroppedWeapon != null)
            {
                GunPickup lastDroppedGunPickup = lastDroppedWeapon.GetComponent<GunPickup>();
                if (lastDroppedGunPickup != null)
                {
                    lastDroppedGunPickup.used = false;
                    lastDroppedGunPickup.Pickup();
                    lastDroppedGunPickup.gameObject.SetActive(false);
                    
                    if (HandManager.THIS.weapon != null && HandManager.THIS.weapon is Gun) 
                    {
                        ((Gun)HandManager.THIS.weapon).ammoCount = 0;
                    }

                    DelayedInvokeMarshal.Instance.Enqueue(HandManager.THIS.Throw, 0.1f);
                }
            }
            else
            {
                HandManager.THIS.GiveTakeDownWeapon(true);
            }

            Crosshair2D.Instance.SetEnabled(true);

            // The camera follower is snapped again and the player's recorders capture the
            // post-swap state.
            DampedCameraFollower.SnapInstant();
            for (int recorderIndex = 0; recorderIndex < playerRecorders.Length; recorderIndex++)
            {
                playerRecorders[recorderIndex].Record();
            }
            
            HandManager.THIS.weapon.InstantWeaponDraw();
            PlayerLookater.MakePlayerLookAt(lookAtAfterHotswitch);
            CameraLookTimeControl.ResetRotationAccumulated();

            CameraEffectsManager.Instance["HotSwitchFov"].Play();

            for (int enemyRecorderIndex = 0; enemyRecorderIndex < enemyRecorders.Length; enemyRecorderIndex++)
            {
                enemyRecorders[enemyRecorderIndex].Record();
            }

            // A replay slow-motion is inserted and the time scale is set to -1, replacing the 0
            // set at the start.
            SHReplaysManager.Instance.Slowmo(0.5f, 0.2f, 0f);

            TimeControl.forcedTimeScale = -1;
            TeleportPower.Instance.OverlayApp.DrawProgressbar = true;

            pejAicontroller.Body.gameObject.GetComponent<MaterialSwitchEffectManager>().StopSwitchEffect();

            // The hotswitch start sound fades out and the end sound plays on the interface mixer.
            TeleportPower.Instance.hotswitchUsedStart.gameObject.AddComponent<AudioFadeOutAndDestroy>();
            AudioManager.Instance.PlayClip(AudioManager.AudioClips["HOTSWITCH_USED_END"], null, 1f, AudioManager.Instance.mixerInterfaceSFX, 128, true, false, false);

            // Every gun pickup in the scene is made instantly pickable.
            foreach (var missingGunPickup in GameObject.FindObjectsOfType<GunPickup>())
            {
                missingGunPickup.MakeInstantlyPickable();
            }
        }, duration);

        // The host is disabled at once and marked so its death cannot be avoided. The actual kill
        // is queued per DropHostAfterHotswitch.
        if (enemyAlive)
        {
            pejAicontroller.enabled = false;
            pejAicontroller._agent.enabled = false;
            pejAicontroller.DeathInevitable = true;

            if (CURRENT.DropHostAfterHotswitch) 
            {
                DelayedInvokeMarshal.Instance.Enqueue(() =>
                {
                    // The trailing false is passed through to the marshal's Enqueue; the kill
                    // itself happens on the body's next fixed update.
                    pejAicontroller.enemyBody.KillOnNextFixedUpdate();
                }, 0.75f, false);
            }
            else 
            {
                // The alternative path kills through the controller at duration.
                DelayedInvokeMarshal.Instance.Enqueue(() =>
                {
                    pejAicontroller.Kill();
                }, duration);
            }
        }

        //REMOVE BULLETS AND SPAWN SOME FAKE WALLS
        var playerBullets = GameObject.FindGameObjectsWithTag("PlayerBullet");

        // Every live player bullet is retagged as an enemy bullet and registered with the player's
        // CustomCollider. That collider's handler from Awake calls Kill, which can fire once
        // tempImmortality is cleared.
        for (int i = 0; i < playerBullets.Length; i++)
        {
            playerBullets[i].tag = "EnemyBullet";
            CURRENT.customCollider.RegisterBody(playerBullets[i]);
        }

        //FAKE PLAYER COLLIDER
        var fakePlayerCollider = GameObject.CreatePrimitive(UnityEngine.PrimitiveType.Cube);
        // An invisible, fully frozen cube on the Player layer, tagged Player, spans the segment
        // between the enemy and the player's start point. It exists for 1 s.
        fakePlayerCollider.tag = "Player";
        fakePlayerCollider.layer = LayerMask.NameToLayer("Player");
        // Neither object has moved yet at this point: the teleport tween has just begun and the
        // enemy move is queued.
        fakePlayerCollider.transform.position = (enemy.transform.position + player.transform.position) / 2;

        var rb = fakePlayerCollider.AddComponent<Rigidbody>();
        rb.freezeRotation = true;
        rb.constraints = RigidbodyConstraints.FreezeAll;

        fakePlayerCollider.GetComponent<Renderer>().enabled = false;
        fakePlayerCollider.transform.LookAt(player.transform.position);
        // Its z scale equals the gap, so 10 units apart gives a 1 × 1 × 10 box centred halfway and
        // aimed at the player.
        fakePlayerCollider.transform.localScale = new Vector3(1f, 1f, Vector3.Distance(enemy.transform.position, player.transform.position));

        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            Destroy(fakePlayerCollider);
        }, 1f);
    }

    /// <summary>
    /// Returns the hotswitch effects, the Kaszeta globals and the overlay to a neutral state before
    /// a new scramble starts.
    /// </summary>
    void ResetScrambleEffect()
    {
        CameraEffectsManager.Instance["HotswitchRealtime"].Reset();
        CameraEffectsManager.Instance["Hotswitch"].Reset();

        // Both the controller's values and the shader globals are zeroed.
        GlobalShaderValueControl.Instance.GlobalKaszetaX = 0;
        GlobalShaderValueControl.Instance.GlobalKaszetaY = 0;

        Shader.SetGlobalFloat("_KaszetaRemovalX", 0);
        Shader.SetGlobalFloat("_KaszetaRemovalY", 0);

        if (LevelFlowControl.Instance.OverlayApp != null)
        {
            // Sets the fade-out speed to the maximum before KillInstant, and hides the progress
            // bar.
            LevelFlowControl.Instance.OverlayApp.overrideFadeOutSpeed = float.MaxValue;
            LevelFlowControl.Instance.OverlayApp.KillInstant();
            LevelFlowControl.Instance.OverlayApp.DrawProgressbar = false;

            CameraEffectsManager.Instance["HotswitchRealtime"].Reset();
        }
    }

    /// <summary>
    /// Scramble overlay timeline scaled by the static duration. It resets, prepares the ASCII
    /// overlay and starts filling from 0. The fill is full at 0.12 × duration, the normal overlay
    /// and effects switch on at 0.25 × duration, and the fill clears with the removal globals set
    /// at 0.5 × duration. With 0.5 s these steps fall at 0.06, 0.125 and 0.25 s.
    /// </summary>
    public void TeleportScrambleEffect()
    {
        ResetScrambleEffect();

        // The ASCII overlay is prepared before the overlay is unhidden and set filling.
        CyberspaceFlowControl.PrepareForAsciiOverlay();

        TeleportPower.Instance.OverlayApp.hidden = false;
        TeleportPower.Instance.OverlayApp.Scramble.Fill = 0f;
        TeleportPower.Instance.OverlayApp.IsFilling = true;
        TeleportPower.Instance.OverlayApp.DrawProgressbar = false;

        // Black menu in plays forward now and is reversed in the 0.25 × duration step.
        CameraEffectsManager.Instance["BlackMenuIn"].Play();

        Shader.SetGlobalFloat("_KaszetaRemovalX", 0);
        Shader.SetGlobalFloat("_KaszetaRemovalY", 0);

        // Fill jumps to full and filling stops.
        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            TeleportPower.Instance.OverlayApp.Scramble.Fill = 1f;
            TeleportPower.Instance.OverlayApp.IsFilling = false;
        }, duration * 0.12f);

        // Switches back to the normal overlay and plays the realtime hotswitch and text punch
        // effects.
        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            CyberspaceFlowControl.PrepareForNormalOverlay();
            CameraEffectsManager.Instance["HotswitchRealtime"].Play();
            CameraEffectsManager.Instance["BlackMenuIn"].Play(PlayMode.Reversed);
            CameraEffectsManager.Instance["TextPunch"].Play();

            TeleportPower.Instance.OverlayApp.IsFilling = false;
        }, duration * 0.25f);

        // Last step: fill cleared and both removal globals set to 55.
        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            TeleportPower.Instance.OverlayApp.Scramble.Fill = 0f;
            Shader.SetGlobalFloat("_KaszetaRemovalX", 55);
            Shader.SetGlobalFloat("_KaszetaRemovalY", 55);
        }, duration * 0.5f);
    }
    #endregion

    #region Locking
    /// <summary>
    /// A one-off tween toward the transform's position at call time. It does not lock, and later
    /// movement of the transform is not followed.
    /// </summary>
    public void LockLookAtTweened(Transform t, float time = 1)
    {
        PlayerLookater.MakePlayerLookAtTweened(t.position, time);
    }

    /// <summary>
    /// Sets the static lookTarget that Update steers toward each frame, unless a locked position is
    /// also set.
    /// </summary>
    public void LockLookAt(Transform t)
    {
        lookTarget = t;
    }

    /// <summary>
    /// Null clears only the position lock. A value takes priority over lookTarget in Update.
    /// </summary>
    public void LockLookAtPosition(Vector3? position = null)
    {
        lookLockPosition = position;
    }

    /// <summary>
    /// Clears both lock sources and stops PlayerLookater.
    /// </summary>
    public void ReleaseLookAt()
    {
        lookTarget = null;
        lookLockPosition = null;
        PlayerLookater.StopLooking();
    }
    #endregion

    #region temp shake and effects test
    /// <summary>
    /// Fixed full shake with a hard glow hit.
    /// </summary>
    public static void ShakeGlowReaction()
    {
        CameraShaker.Shake(1f);
        GlowHitter.HitHard();
    }

    /// <summary>
    /// Glow is power / 6 clamped to 0..1. Example: power 3 gives 0.5, and 6 or more gives 1.
    /// </summary>
    public static void ShakeGlowReaction(float power)
    {
        CameraShaker.Shake(power);
        GlowHitter.Hit(Mathf.Clamp(power / 6f, 0f, 1f));
    }

    /// <summary>
    /// Shake and glow given separately and passed straight through.
    /// </summary>
    public static void ShakeGlowReaction(float shake, float glow)
    {
        CameraShaker.Shake(shake);
        GlowHitter.Hit(glow);
    }

    /// <summary>
    /// Distance falloff for effects at a world position. It does nothing while the player is dying,
    /// dead or fading out.
    /// </summary>
    public void ShakeGlowReaction(Vector3 position, float maxDistance = 100f, float minpower = 0f, float maxpower = 1f)
    {
        if (!IsDead())
        {
            float distance = (gameObject.transform.position - position).magnitude;
            // Linear falloff from maxpower at the player to 0 at maxDistance, then clamped to
            // min..max. Example: maxDistance 100, distance 25, maxpower 1 gives 0.75, so shake
            // 0.75 and glow 0.125. At distance 150 the value is -0.5 and clamps to minpower.
            float power = (maxDistance - distance) / maxDistance * maxpower;

            if (power > maxpower)
                power = maxpower;
            else if (power < minpower)
                power = minpower;

            ShakeGlowReaction(power);
        }
    }
    #endregion

    #region Action  
    /// <summary>
    /// Fires the weapon even when CanAttack would refuse, for example during reclick or while dead.
    /// </summary>
    public void ForceAttack() 
    {
        Attack(true);
    }

    /// <summary>
    /// Always breaks a slow-motion jump first. It then fires along the crosshair ray if allowed or
    /// forced, as long as a hand manager and weapon exist.
    /// </summary>
    private void Attack(bool forced = false)
    {
        PlayerController.Instance.BreakSlomoJump();
        if (CanAttack() || forced)
        {
            firingRay = CameraManager.Instance.GetCrosshairRay();
            // Unity's object bool checks skip firing when either the hand manager or its weapon is
            // missing or destroyed.
            if (HandManager.THIS && HandManager.THIS.weapon)
                HandManager.THIS.weapon.Attack(firingRay, attackMask);
        }
    }
    #endregion

    #region State
    /// <summary>
    /// Excludes Dying, so it is true only once the death has completed or a fade-out has begun.
    /// </summary>
    public bool IsReallyDead()
    {
        return state == PlayerState.Dead || state == PlayerState.FadeOut;
    }

    /// <summary>
    /// Includes Dying, which is why Kill and input gating treat a death in progress as dead.
    /// </summary>
    public bool IsDead()
    {
        return state == PlayerState.Dead || state == PlayerState.Dying || state == PlayerState.FadeOut;
    }

    /// <summary>
    /// False while dying, dead, fading out or after a level win.
    /// </summary>
    public bool CanPerformActions()
    {
        return !IsDead() && state != PlayerState.LevelWin;
    }

    /// <summary>
    /// Update checks this before asking HandManager to throw.
    /// </summary>
    public bool CanThrow()
    {
        if (!CanAttack())
        {
            return false;
        }

        if (HandManager.THIS.weapon == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True only while the player can act and holds a weapon that is not waiting for a reclick.
    /// </summary>
    public bool CanAttack()
    {
        if (!CanPerformActions())
        {
            return false;
        }

        if (HandManager.THIS.weapon == null)
        {
            return false;
        }

        // With a reclick weapon, only the first frame of a press passes, because
        // lastFrameAttackWasPressed reflects the previous frame.
        if (HandManager.THIS.weapon.requiresReclick && lastFrameAttackWasPressed)
        {
            return false;
        }

        return true;
    }
    #endregion

    #region Position and rotating
    /// <summary>
    /// Uses the transform's position and rotation at call time.
    /// </summary>
    public static void InstantTeleport(Transform target)
    {
        InstantTeleport(target.position, target.rotation);
    }

    /// <summary>
    /// Places the player at once. It sets the given rotation, reads the camera's forward from it as
    /// a look point, then resets the transform to identity and lets PlayerLookater apply that
    /// facing. It finishes with the teleport sound on the unscaled environment mixer.
    /// </summary>
    public static void InstantTeleport(Vector3 position, Quaternion rotation)
    {
        GameObject player = GameObject.FindWithTag("Player");

        player.transform.position = position;
        player.transform.rotation = rotation;

        Vector3 lookAt = player.transform.position + CameraManager.Instance.StandardCameraTransform.forward;
        player.transform.rotation = Quaternion.identity;
        PlayerLookater.MakePlayerLookAt(lookAt);

        AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Teleport_1"], null, 1, AudioManager.Instance.mixerSfxUnscaledEnvironment);
    }

    /// <summary>
    /// Moves the player at once and turns it to face back toward where it stood before the move.
    /// </summary>
    public static void InstantTeleportToPosition(Vector3 position)
    {
        GameObject player = GameObject.FindWithTag("Player");
        Vector3 lookatPostion = player.transform.position;

        player.transform.position = position;

        // The facing is split into two Euler parts: the y-only part rotates the player and the
        // x-only part feeds the camera look.
        Quaternion lookRotation = Quaternion.LookRotation((lookatPostion - position).normalized);

        var xzlookRotation = lookRotation.eulerAngles;
        xzlookRotation.y = 0;
        xzlookRotation.z = 0;

        var ylookRotation = lookRotation.eulerAngles;
        ylookRotation.x = 0;
        ylookRotation.z = 0;

        var xzRot = Quaternion.Euler(xzlookRotation);
        var yRot = Quaternion.Euler(ylookRotation);

        var cameraScripts = player.GetComponentsInChildren<CameraLook>();
        player.transform.rotation = yRot;
        // Expects at least two CameraLook components under the player and writes to the second
        // one.
        cameraScripts[1].rotationY = xzRot.eulerAngles.y;
    }

    /// <summary>
    /// Tweens the player to position over the static duration with time-independent updates, so it
    /// runs while game time is frozen. With withRotation, yaw and camera look toward lookAtPosition
    /// tween after duration / 8 over duration / 1.4. With 0.5 s they start at 0.0625 s and finish
    /// about 0.42 s, before the move ends.
    /// </summary>
    public static void Teleport(Vector3 position, Vector3 lookAtPosition, bool withRotation = true, EaseType easeType = EaseType.EaseInExpo)
    {
        GameObject player = GameObject.FindWithTag("Player");

        var currPos = player.transform.position;

        UnityEngine.AI.NavMeshPath navPath = new UnityEngine.AI.NavMeshPath();
        // The path and the navmesh sample feed only the red debug path drawing; the tween below
        // goes to the raw position.
        bool navPathExists = UnityEngine.AI.NavMesh.CalculatePath(player.transform.position, position, UnityEngine.AI.NavMesh.AllAreas, navPath);

        var destPos = position;
        if (navPath.corners.Length >= 1)
        {
            destPos = navPath.corners[navPath.corners.Length - 1];
        }

        AIEnvironment.Instance.DrawPath(navPath, Color.red);

        UnityEngine.AI.NavMeshHit nmHit;
        bool nmExists = UnityEngine.AI.NavMesh.SamplePosition(position, out nmHit, 10f, 1);

        MainDebug.DrawPoint(position, Color.magenta, 0.15f, 2f);

        // Same yaw and pitch split as InstantTeleportToPosition, but aimed from the destination
        // toward lookAtPosition.
        Quaternion lookRotation = Quaternion.LookRotation((lookAtPosition - position).normalized);

        var xzlookRotation = lookRotation.eulerAngles;
        xzlookRotation.y = 0;
        xzlookRotation.z = 0;

        var ylookRotation = lookRotation.eulerAngles;
        ylookRotation.x = 0;
        ylookRotation.z = 0;

        var xzRot = Quaternion.Euler(xzlookRotation);
        var yRot = Quaternion.Euler(ylookRotation);

        var cameraScripts = player.GetComponentsInChildren<CameraLook>();

        // AutoKill removes the tween when it finishes, so nothing here needs to be cleaned up.
        var playerMoveTweener = HOTween.To(player.transform, duration, new TweenParms().Prop("position", position).UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(easeType).AutoKill(true));

        if (withRotation)
        {
            var rotationTween = HOTween.To(player.transform, duration / 1.4f, new TweenParms().Prop("rotation", yRot).Delay(duration / 8f).UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(EaseType.EaseOutExpo).AutoKill(true));
            var lookingTween = HOTween.To(cameraScripts[1], duration / 1.4f, new TweenParms().Prop("rotationY", xzRot.eulerAngles.y).Delay(duration / 8f).UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(EaseType.EaseOutExpo).AutoKill(true));
        }
    }
    #endregion

    /// <summary>
    /// Quick dash that stops distance short of position, coming from the direction of the path's
    /// second-to-last corner. The spot is snapped to the navmesh and raised 1.6 units, then reached
    /// with a 0.2 s tween. A 0.15 s invisible Player collider spans the gap.
    /// </summary>
    public static void TeleportNoRotation(Vector3 position, float distance = 1.5f)
    {
        GameObject player = GameObject.FindWithTag("Player");
        Vector3 currPos = player.transform.position;

        UnityEngine.AI.NavMeshPath navPath = new UnityEngine.AI.NavMeshPath();
        bool navPathExists = UnityEngine.AI.NavMesh.CalculatePath(player.transform.position, position, UnityEngine.AI.NavMesh.AllAreas, navPath);
        // Takes the last two path corners when the path has at least two; otherwise the target
        // and the player's current position stand in for them.
        Vector3 destPos = position;
        Vector3 finalDirection = currPos;
        if (navPath.corners.Length >= 2)
        {
            destPos = navPath.corners[navPath.corners.Length - 1];
            finalDirection = navPath.corners[navPath.corners.Length - 2];
        }

        AIEnvironment.Instance.DrawPath(navPath, Color.red);

        // If the approach point lies within distance of the target, the dash stops at that point.
        // Otherwise it stops distance short along the approach. Example: player at the origin,
        // target (10,0,0), straight path: the approach point is the origin and the stop is
        // (8.5,0,0).
        if (Vector3.Distance(finalDirection, position) < distance)
        {
            position = finalDirection;
        }
        else
        {
            position = position + (finalDirection - position).normalized * distance;
        }

        UnityEngine.AI.NavMeshHit nmHit;
        // Snaps within 10 units on area mask 1, then raises the result to eye height.
        bool nmExists = UnityEngine.AI.NavMesh.SamplePosition(position, out nmHit, 10f, 1);

        position = nmHit.position + 1.6f * Vector3.up;

        var playerMoveTweener = HOTween.To(player.transform, 0.2f, new TweenParms().Prop("position", position).UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(EaseType.EaseOutExpo).AutoKill(true));

        // Same frozen, invisible Player-layer box as in Possess. It spans from the dash end to the
        // start and is destroyed after 0.15 s.
        GameObject fakePlayerCollider = GameObject.CreatePrimitive(UnityEngine.PrimitiveType.Cube);
        fakePlayerCollider.tag = "Player";
        fakePlayerCollider.layer = LayerMask.NameToLayer("Player");
        fakePlayerCollider.transform.position = (position + player.transform.position) / 2;

        var rb = fakePlayerCollider.AddComponent<Rigidbody>();
        rb.freezeRotation = true;
        rb.constraints = RigidbodyConstraints.FreezeAll;

        fakePlayerCollider.GetComponent<Renderer>().enabled = false;
        fakePlayerCollider.transform.LookAt(player.transform.position);
        fakePlayerCollider.transform.localScale = new Vector3(1f, 1f, Vector3.Distance(position, player.transform.position));

        DelayedInvokeMarshal.Instance.Enqueue(() =>
        {
            GameObject.Destroy(fakePlayerCollider);
        }, 0.15f);
    }

    /// <summary>
    /// Tweens only the standard camera transform, position and rotation, over 3.5 s with
    /// time-independent updates, leaving the player body where it is.
    /// </summary>
    public static void TeleportCamera(Vector3 position, Vector3 lookAtPos)
    {
        Quaternion lookRotation = Quaternion.LookRotation((lookAtPos - position).normalized);
        var rotationTween = HOTween.To(CameraManager.Instance.StandardCameraTransform, 3.5f, new TweenParms().Prop("position", position).Prop("rotation", lookRotation).UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(EaseType.EaseOutExpo).AutoKill(true));
    }

    /// <summary>
    /// True for any body movement or held attack, or camera movement above 1.5 on either axis in
    /// the last frame.
    /// </summary>
    public bool HasPlayerMoved()
    {
        return PlayerController.Instance.LastFrameMovement.magnitude > 0 || lastFrameAttackWasPressed || Mathf.Abs(CameraLook.lastFrameXmovement) > 1.5f || Mathf.Abs(CameraLook.lastFrameYmovement) > 1.5f;
    }

    /// <summary>
    /// Scans every active GameObject and fades out over 1 s each one whose name contains "R_Mus_".
    /// </summary>
    public void FindAndDestroyAllMusic()
    {
        allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        for (var i = 0; i < allGameObjects.Length; i += 1)
        {
            if (allGameObjects[i].name.Contains("R_Mus_"))
            {
                AudioManager.Instance.FadeoutAndDestroy(allGameObjects[i], 1f);
            }
        }
    }

    [Assets.Scripts.SHConsoleCommand(Alias = "drunk")]
    public void DrunkMode(bool active)
    {
        // Toggles drunk mode on both the movement controller and the camera look together, so they
        // stay in step.
        PlayerController.Instance.DrunkMode = active;
        CameraLook.instance.DrunkMode = active;
    }

    /// <summary>
    /// While on, Kill returns without effect.
    /// </summary>
    [Assets.Scripts.SHConsoleCommand(Alias = "ultra")]
    public void Ultra(bool active)
    {
        ULTRA = active;
    }
}
