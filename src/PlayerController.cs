/*
 * Drives the first-person character each frame: reads movement input, decides ground contact from
 * a downward raycast and spherecast, builds a velocity in the frame of the "Forward" child, and
 * moves the CharacterController by it. Update runs grounding first, then movement unless Stop has
 * locked control, then samples an estimated velocity. An airborne jump press forces a global time
 * scale and fades in a looping jump sound. Landing plays camera and sound effects scaled by flight
 * time. Chain and lock-point options then constrain the move, and MovementOffset is subtracted
 * once and cleared.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("SUPERHOT/Player/Player Controller")]


public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened controller wins.
    /// </summary>
    public static PlayerController Instance = null;

    protected CharacterController controller;
    protected CameraManager cameraManager = null;
    protected HandManager hand = null;
    protected Transform direction = null;
    public bool cameraDollyMode = false;

    public bool keyboardMode = true;

    public float topSpeed = 3.0f;
    public float airAcceleration = 0.2f;
    public float airDamping = 0.05f;
    public float jumpForce = 7f;


    /// <summary>
    /// Local to the direction transform: UpdateMovement rotates it by direction.rotation before
    /// moving. The y part carries vertical speed, and gravity is added to it while airborne.
    /// </summary>
    [HideInInspector]
    public Vector3 velocity = Vector3.zero;
    public float gravityModifier = 2.3f;

    /// <summary>
    /// Set by Stop and cleared by Unstop; while set, UpdateMovement is skipped but grounding and
    /// velocity estimation still run.
    /// </summary>
    private bool lockControl = false;
    /// <summary>
    /// For 0.5 s after a jump, GetJumpSpeedMultiplier returns 1.5, which raises the airborne target
    /// speed.
    /// </summary>
    float jumpSpeedupDuration = 0.5f;
    float jumpSpeedupMultiplier = 1.5f;
    /// <summary>
    /// Starts far in the past, so every time-since-jump check begins as if no jump happened
    /// recently.
    /// </summary>
    private float lastJumpTime = -1999.0f;
    /// <summary>
    /// A jump needs the button released since the last press. It is re-armed only on a frame with
    /// jump not held and player actions not blocked. Any frame with jump held disarms it.
    /// </summary>
    private bool jumpUnclicked = true;
    private bool pendingJump = false;
    private bool allowSlomoJump = true;
    /// <summary>
    /// Airborne presses within 0.12 s of the last ground jump do not start slow motion.
    /// </summary>
    private float noSlomoJumpTime = 0.12f;
    /// <summary>
    /// Written to TimeControl.forcedTimeScale and also used as a marker: the scale is released only
    /// if it still equals this value, so a scale forced by other code is left alone.
    /// </summary>
    private float forcedTimescaleOnSlomoJump = 0.15f;
    public float jumpDuration = 0.2f;

    bool canAlterTimescale = true;

    /// <summary>
    /// Toggled with hysteresis (enter above 0.11, exit below 0.09) so input hovering near 0.1 does
    /// not flicker it.
    /// </summary>
    bool _inMotion = false;

    InstantTimeShifter _movementTimeShifter;
    InstantTimeShifter _jumpTimeShifter;

    public LayerMask groundLayers;
    public float skinWidth = 0.05f;

    float speedMultiplier = 1f;

    public bool PlayerControlled = true;

    public Vector3 PositionOnGround;


    [HideInInspector]
    public Vector3 MovementOffset = Vector3.zero;

    public Vector3 LastFrameMovement = Vector3.zero;

    /// <summary>
    /// Vector3.zero means the lock is off, so a lock point exactly at the world origin cannot be
    /// expressed.
    /// </summary>
    public Vector3 LockMovementTowardPoint = Vector3.zero;

    //------ CHAINS ------//
    public bool ChainControlled = false;
    public Transform ChainOrigin = null;
    public Transform FirstChainLink = null;
    //------ CHAINS ------//

    public bool BrokenControls = false;
    private bool InvertY = false;
    public bool JumpingEnabled = true;

    public AudioSource FallingSoundSource;

    //Drunk Mode Variables
    public bool DrunkMode = false;
    public float DrunkLookXScale = 15f;
    public float DrunkLookXFreq = 10f;
    public float DrunkRandomSpeed = 1f;
    public float DrunkLookYScale = 0.5f;
    public float DrunkLookYFreq = 50f;
    public float DrunkLookZFreq = 50f;
    public float DrunkLookZScale = 0.5f;
    protected float DrunkRandomX;
    protected float DrunkRandomY;
    protected float DrunkVelocityY;
    protected float DrunkY;//distance in units from head to ground(y), when standing

    /// <summary>
    /// Accumulates while airborne. It is reset on landing only when the falling sound was playing.
    /// </summary>
    private float flightTime = 0;

    private AudioSource jumpingSound = null;
    private float jumpingSoundCurrentVolume = 0f;
    private float jumpingSoundTargetVolume = 0f;
    private float jumpingMaxVolume = 0.15f;
    private float jumpingFadeSpeed = 15f;

    /// <summary>
    /// Estimation samples a single frame's displacement every 0.25 s rather than averaging over the
    /// interval.
    /// </summary>
    protected Vector3 prevPosition = Vector3.zero;
    protected Vector3 estimatedVelocity = Vector3.zero;
    protected float timeSinceLastVelocityEstimation = 0;
    protected float velocityEstimationFrequency = 0.25f;

    void Awake ()
    {
        Instance = this;
        controller = GetComponent<CharacterController>();
        cameraManager = GetComponent<CameraManager>();
        hand = GetComponent<HandManager>();
        // Overrides the inspector value, so movement input is zeroed until something sets it back
        // to true.
        PlayerControlled = false;
        // UpdateMovement uses direction without a null check, so a "Forward" child is required for
        // movement to work.
        direction = transform.Find("Forward");
        if (direction == null)
        {
            Debug.LogWarning("Forward direction not found under the Player Controller!");
        }


        _movementTimeShifter = TimeControl.GetNewAsymmetricSmoothLinearInstantTimeShifter(0.025f, 0.5f);
        _jumpTimeShifter = TimeControl.GetNewAsymmetricSmoothLinearInstantTimeShifter(0.5f, 0.9f);

        PositionOnGround = transform.position;

        InvertY = (bool)SaveManager.Instance.GetValue("invertMouse", false);

        // The looping jump sound starts at volume 0; the fade code in UpdateMovement raises it
        // during slow-motion jumps.
        jumpingSound = AudioManager.Instance.PlayClip(AudioManager.AudioClips["JumpingLoop"], null, jumpingSoundCurrentVolume, AudioManager.Instance.mixerSfxEnvironment, 128, false, true, true);
        jumpingSound.pitch = 0.25f;
    }

    public Vector3 GetEstimatedVelocity()
    {
        return estimatedVelocity;
    }

    void Start ()
    {
        // Seeds prevPosition so the first estimate measures real motion instead of the distance
        // from the origin.
        prevPosition = transform.position;
    }

    void Update()
    {
        if (PlayerActions.CURRENT.WydmuszkaMode)
        {
            return;
        }

        // Grounding runs before movement so that IsGrounded and groundedPreviousFrame describe
        // this frame when landing and jumping are decided.
        UpdateGrounding();

        if (!lockControl)
            UpdateMovement();

        // Skipping zero-delta frames avoids dividing by zero in the estimate while time is
        // stopped.
        if (Time.deltaTime != 0)
        {
            timeSinceLastVelocityEstimation += Time.deltaTime;
            if (timeSinceLastVelocityEstimation >= velocityEstimationFrequency)
            {
                // For example, moving 0.05 units in a 0.016 s frame gives about 3.1 units/s.
                estimatedVelocity = (transform.position - prevPosition) / Time.deltaTime;
                timeSinceLastVelocityEstimation = 0;
            }
            prevPosition = transform.position;
        }
    }

    public bool IsGrounded = false;
    bool groundedPreviousFrame = false;

    void UpdateGrounding ()
    {
        // The previous value lets UpdateMovement detect the first grounded frame as a landing.
        groundedPreviousFrame = IsGrounded;

        var raycastGrounded = isRaycastGrounded();

        IsGrounded = raycastGrounded;
    }


    Utilities.CameraEffects.CameraEffectsInterpolator jumpingInterpolator = null;

	void UpdateMovement ()
    {
        // With the POWER modifier, powerup is 0.2 and invertedSlomoScale is 5, so the grounded
        // speed of 3 becomes 15. Without it, both are 1.
        float powerup = 0.2f; //Slomo speed multiplier

        //poweup dissabled? SLOMO is at native speed
        if (!GameplayModifiers.CURRENT.POWER)
        {
            powerup = 1f;
        }

        //inverse of the Slomo timeScale
        float invertedSlomoScale = 1f / powerup;

        // The interpolator is fetched lazily, so the jumping camera effect starts reacting only
        // from the following frame.
        if (jumpingInterpolator == null)
        {
            jumpingInterpolator = Utilities.CameraEffects.CameraEffectsManager.Instance["Jumping"];
        }
        else
        {
            if (!IsGrounded && jumpingInterpolator.State != Utilities.CameraEffects.InterpolatorState.Playing)
            {
                jumpingInterpolator.Play();
            }
            else if (IsGrounded && jumpingInterpolator.State == Utilities.CameraEffects.InterpolatorState.Playing)
            {
                jumpingInterpolator.Stop();
            }
        }


        // Landing edge: grounded now but not last frame.
        if (IsGrounded && !groundedPreviousFrame)
        {
            Utilities.CameraEffects.CameraEffectsManager.Instance["LandingPunch"].Play();
            
            if (FallingSoundSource != null && FallingSoundSource.isPlaying)
            {
                FallingSoundSource.Stop();

                float landingVol = 0;

                //loud landing after a long flight
                if (flightTime >= 0.5f)
                {
                    landingVol = 0.7f;
                    var sourceeeee = AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/shatterable_shatter"], null, 0.5f, AudioManager.Instance.mixerSfxEnvironment, 128, true, false, true);
                    AudioManager.Instance.FadeoutAndDestroy(sourceeeee.gameObject, 0.5f);

                }
                //flight time longer than 0.2 and shorter than 0.5
                else if(flightTime >= 0.2f && flightTime < 0.5f)
                {
                    landingVol = Mathf.Clamp(flightTime,0.01f,0.5f);
                }
                else
                {
                    //play nothing
                    landingVol = 0.01f;
                }

                if (AppAsciiGame.Instance == null)
                {
                    var source = AudioManager.Instance.PlayClip(AudioManager.AudioClips["LandingPunch"], null, landingVol, AudioManager.Instance.mixerSfxEnvironment, 128, true, false, true);
                    source.gameObject.AddComponent<RandomizePitchOnStart>();
                }

                flightTime = 0;
            }
        }

        InputSystem.SHInputMovement.InputData movementInput = InputSystem.SHInput.movement.GetInput();
        float horizontal = movementInput.movement.x;
        float vertical = movementInput.movement.y;
        bool shouldJump = movementInput.jump;

        //if control is broken, our keys are flipped
        if (BrokenControls)
        {
            var tmp_float = vertical;
            vertical = horizontal;
            horizontal = tmp_float;
        }

        //are we allowed to control the player at all?
        if (!PlayerControlled)
        {
            horizontal = 0;
            vertical = 0;
        }

        // Saved before velocity is rebuilt so the airborne branch can restore vertical speed.
        float yVelocity = velocity.y;
        //movement magnititude, up to 1
        float moveMagnititude = new Vector2(horizontal, vertical).magnitude;


        if (moveMagnititude > 0.1f)
            TutorialManager.CURRENT.SetPlayerKnowledge("walking", true);

        //clamp movement without AXIS_DEADZONE resizing
        moveMagnititude = Mathf.Clamp(moveMagnititude, -1f, 1f);

        //if cameradolly mode slower speed
        if(cameraDollyMode)
            moveMagnititude /= 2;


        if (!shouldJump
            && !PlayerActions.CURRENT.BlockPlayerActions)
        {
            jumpUnclicked = true;
        }

        // THIS IS THE IMPORTANT BIT, IF THIS EXECUTES, WE ACTIVATE SLO-MO
        // THIS IS THE IMPORTANT BIT, IF THIS EXECUTES, WE ACTIVATE SLO-MO
        float currentTime = Time.time;
        float timeFromPreviousJump = currentTime - lastJumpTime;
            
        // Slow motion triggers only while airborne, with jump held, more than 0.12 s after the
        // last ground jump, and after no BreakSlomoJump since the last grounding. The movement
        // shifter is reset on every such frame.
        if (!IsGrounded && shouldJump && timeFromPreviousJump > noSlomoJumpTime && allowSlomoJump)
        {
            if (TimeControl.forcedTimeScale == -1f && !GameplayModifiers.CURRENT.noSlomoJump)
            {
                TimeControl.forcedTimeScale = forcedTimescaleOnSlomoJump;
                jumpingSoundTargetVolume = jumpingMaxVolume;
            }

            _movementTimeShifter.Reset(0.0f);
        }
        else if (TimeControl.forcedTimeScale == forcedTimescaleOnSlomoJump)
        {
            TimeControl.forcedTimeScale = -1f;
            jumpingSoundTargetVolume = 0f;
        }

        if (canAlterTimescale)
        {
            // For example, with POWER and full input the movement modifier is 0.2. The jump
            // modifier is 0.15 airborne and 0 grounded.
            _movementTimeShifter.CurrentTimeModifier = moveMagnititude * powerup;
            _jumpTimeShifter.CurrentTimeModifier = IsGrounded ? 0.0f : 0.75f * powerup;
        }

        if (IsGrounded)
        {
            // Landing re-enables slow-motion jumps after BreakSlomoJump.
            allowSlomoJump = true;


            if (!DrunkMode)
            {
                // Grounded velocity is replaced outright. The y part is dropped and no input stops
                // the player at once, because normalizing a zero vector gives zero.
                velocity = new Vector3(horizontal, 0, vertical).normalized * topSpeed * (GameplayModifiers.CURRENT.FasterMovement ? 1.1f : 1f) * speedMultiplier * invertedSlomoScale;
            }
            else
            {
                float tmp_topSpeed = topSpeed * (GameplayModifiers.CURRENT.FasterMovement ? 1.1f : 1f) * speedMultiplier * invertedSlomoScale;
                // The drunk branch damps velocity per second and then adds full-speed input. For
                // example, with tmp_topSpeed 15 and a 0.016 s frame, 12% of the old velocity is
                // removed, the input adds 15, and the result is capped at 15, so direction changes
                // lag behind the input.
                velocity += -velocity * tmp_topSpeed * 0.5f * Time.deltaTime;
                if (velocity.magnitude < 0.1f) velocity = Vector3.zero;

                velocity += new Vector3(horizontal, 0, vertical).normalized * tmp_topSpeed;

                if (velocity.magnitude > tmp_topSpeed)
                {
                    velocity = velocity.normalized * tmp_topSpeed;
                }

                // Uses actual speed instead of input magnitude, so the time shifter follows the
                // drifting velocity.
                _movementTimeShifter.CurrentTimeModifier = velocity.magnitude * powerup;
                var magMuliplier = (velocity.magnitude) / tmp_topSpeed;
                // A random walk clamped to 0..1 that scales the camera wobble, so the wobble
                // strength drifts over time.
                DrunkRandomX += (UnityEngine.Random.Range(-1f,1f) > 0 ? 1f : -1f) * DrunkRandomSpeed * Time.deltaTime;
                DrunkRandomX = Mathf.Clamp(DrunkRandomX,0f,1f);
                CameraLook.instance.rotationY += (-velocity.magnitude * DrunkLookYScale * Time.deltaTime * (Mathf.Sin(Time.realtimeSinceStartup * DrunkLookYFreq))) * (DrunkRandomX);

                DrunkRandomY += (UnityEngine.Random.Range(-1f, 1f) > 0 ? 1f : -1f) * DrunkRandomSpeed * Time.deltaTime;
                DrunkRandomY = Mathf.Clamp(DrunkRandomY, 0f, 1f);
                CameraLook.instance.pivotX.Rotate(0f, (-velocity.magnitude * DrunkLookXScale * Time.deltaTime * (Mathf.Cos(Time.realtimeSinceStartup * DrunkLookXFreq))) * (DrunkRandomX), 0f);

            }

            // The jump adds 7 × 2.3 × 0.4 = 6.44 to the vertical speed at the default values.
            if (shouldJump && jumpUnclicked == true) {
                jumpUnclicked = false;
                lastJumpTime = Time.time;

                velocity.y += jumpForce * gravityModifier * 0.4f;

                TutorialManager.CURRENT.SetPlayerKnowledge("JUMP", true);

                if (AppAsciiGame.Instance == null)
                {
                    AudioManager.Instance.PlayClip(AudioManager.AudioClips["JumpingPunch"], null, 1f, AudioManager.Instance.mixerSfxEnvironment);
                }
            }
        }
        else
        {
            // Normal speed when jump, some control in mid-air
            Vector3 prevVelocity = velocity;

            // The airborne target speed ignores speedMultiplier and the slow-motion scale, and is
            // raised by 1.5 for 0.5 s after a jump.
            velocity = new Vector3(horizontal, 0, vertical).normalized * topSpeed * GetJumpSpeedMultiplier();

            // Once jumped, mantain Y velocity
            velocity.y = yVelocity; 

            // Mantain 95% of player mid-air momentum, avoiding "super-hero landing"
            float damping = 0.05f;
            prevVelocity *= 0.99f;

            velocity *= damping;
            // The result is 5% target plus 95% of the old velocity cut by 1%. Vertical speed is
            // damped as well: a y of 5 becomes 0.25 + 4.7025 = 4.9525 before gravity is added.
            velocity += prevVelocity * (1.0f - damping);

            // Allow some cool, but subtle mid-air movement
            velocity += new Vector3(horizontal, 0, vertical).normalized * airAcceleration;
        }

        if (shouldJump)
        {
            jumpUnclicked = false;
        }

        if (!IsGrounded)
        {
            flightTime += Time.deltaTime;
            // With Unity's default gravity of -9.81, this adds about -22.6 units/s per second.
            velocity.y += UnityEngine.Physics.gravity.y * gravityModifier * Time.deltaTime;

            //flying falling sound when flying
            float fallingsound_max_volume_velocity_diff = 0;
            float fallingsound_min_velocity = -70;//m/s

            float fallingsound_min_volume = 0;
            float fallingsound_max_volume = 0.05f;


            //play flieng falling sound from begining if none is playing
            if (FallingSoundSource != null && !FallingSoundSource.isPlaying)
            {
                FallingSoundSource.loop = true;
                FallingSoundSource.outputAudioMixerGroup = AudioManager.Instance.mixerSfxEnvironment;
                FallingSoundSource.Play();
            }
            //gradually increase volume using velocity
            else if (FallingSoundSource != null && FallingSoundSource.isPlaying)
            {
                // A linear map of vertical speed to volume: 0 at 0, 0.05 at -70, then 0.1 at -140.
                // Upward speed gives a negative value, which the clamp turns to 0. On the first
                // airborne frame, playback starts and the volume is set from the next frame on.
                float fallingSoundVolume = ((velocity.y - fallingsound_max_volume_velocity_diff) * (fallingsound_max_volume - fallingsound_min_volume) / (fallingsound_min_velocity - fallingsound_max_volume_velocity_diff) + fallingsound_min_volume);
                FallingSoundSource.volume = Mathf.Clamp(fallingSoundVolume,0f,1f);
            }
        }


        // Rotates the local velocity into world space and scales it to this frame's displacement.
        Vector3 moveVector = direction.rotation * velocity * Time.deltaTime;

        //Pull back if moving too far, back in range //force fix the rope
        if (ChainControlled && FirstChainLink != null)
        {
            // The move's component along the line from the first link is removed when it would
            // take the player farther away. That component is scaled by ChainForceMeter.Distance,
            // and its vertical part is cut to 1/8 in the air or to 0 on the ground, so most of the
            // falling motion is kept.
            Vector3 ToOriginVector = (transform.position - FirstChainLink.position);
            float MoveVectorAngle = Vector3.Angle(ToOriginVector, moveVector);
            Vector3 ProjectedVectorOntoOrigin = ToOriginVector.normalized * Vector3.Dot(ToOriginVector.normalized, moveVector);

            //we are trying to proceed with the move
            if ((transform.position + ProjectedVectorOntoOrigin - FirstChainLink.position).magnitude > ToOriginVector.magnitude)
            {
                if (!IsGrounded)
                {
                    ProjectedVectorOntoOrigin.y /= 8;
                }
                else
                {
                    ProjectedVectorOntoOrigin.y = 0;
                }

                moveVector -= ProjectedVectorOntoOrigin * ChainForceMeter.Distance * 1;
            }
        }

        //restrict movement if lockTowardPoint is set
        if (LockMovementTowardPoint != Vector3.zero)
        {
            //our vector
            Vector3 playerTolockPointVector = (transform.position - LockMovementTowardPoint);
            //project our MoveVector onto playerTolockPointVector
            Vector3 projectedVectorOntoLookpoint = playerTolockPointVector.normalized * Vector3.Dot(playerTolockPointVector.normalized, moveVector);
            // An angle above 90° means the move heads toward the lock point, so only its part
            // along that line is kept. Any other move is cancelled. The y part is restored
            // afterwards, so gravity keeps working either way.
            float MoveVectorAngle = Vector3.Angle(playerTolockPointVector, moveVector);

            Debug.DrawRay(transform.position, moveVector * 10f, Color.red);
            Debug.DrawRay(transform.position, projectedVectorOntoLookpoint * 10f, Color.blue);

            //gravity (Y)
            var moveVectorY_bckp = moveVector.y;


            //if angle betwenn movement vector and playerTolockPointVector is larger than 90 degrees we are getting closer, go through
            if (MoveVectorAngle > 90f)
            {
                moveVector = projectedVectorOntoLookpoint;
            }
            else
            {
                moveVector = Vector3.zero;
            }

            //restore gravity Y
            moveVector.y = moveVectorY_bckp;
        }

        //reset worldspace movement offset
        moveVector -= MovementOffset;

        //move            
        controller.Move(moveVector);

        LastFrameMovement = moveVector;

        MovementOffset = Vector3.zero;

        

        // Entering (some) action
        if(_inMotion)
        {
            // Hysteresis thresholds around 0.1, as described for _inMotion.
            if(moveMagnititude < 0.09f)
            {
                ExitMotionEffects();
            }
        }
        else
        {
            if(moveMagnititude > 0.11f)
            {
                EnterMotionEffects();
            }
        }

        // The result is discarded, but the call can snap the player to the ground and refreshes
        // PositionOnGround after the move.
        isRaycastGrounded();

        //check and update Slomo jump fade out & mute
        jumpingSoundCurrentVolume += (jumpingSoundTargetVolume - jumpingSoundCurrentVolume) * Time.unscaledDeltaTime * jumpingFadeSpeed;
        if (jumpingSound != null)
        {
            if (jumpingSoundCurrentVolume < 0.1f)
            {
                jumpingSound.volume = 0f;
            }
            else
            {
                jumpingSound.volume = jumpingSoundCurrentVolume;
            }
        }
    }

    float GetJumpSpeedMultiplier() {
        float currentTime = Time.time;
        float timeFromPreviousJump = currentTime - lastJumpTime;

        if (timeFromPreviousJump < jumpSpeedupDuration) {
            return jumpSpeedupMultiplier;
        }

        return 1.0f;
    }

    /// <summary>
    /// Clearing allowSlomoJump makes the slow-motion condition fail next frame, so the else branch
    /// releases the forced time scale. It stays blocked until the player is grounded again.
    /// </summary>
    public void BreakSlomoJump()
    {
        if (!IsGrounded)
        {
            //REVERT SLOMO
            _movementTimeShifter.Reset(0.0f);
            //REVERT SLOMO
        }
        allowSlomoJump = false;

        //REVERT SLOMO SOUND
        jumpingSoundTargetVolume = 0;
        //REVERT SLOMO SOUND
    }

    private Vector3 topSphere;
    private Vector3 bottomSphere;
    private RaycastHit raycastHitInfo;

    private bool gotGroundHit = false;


    #region Grounding


    /// <summary>
    /// The ray and sphere start near the controller's bottom, found by subtracting half of center.y
    /// and then the controller height from the position. The sphere cast distance is the gap to the
    /// ground, and the player counts as grounded when that gap is under 0.3. No hit leaves the
    /// height at 1999, which means not grounded. For 0.3 s after a jump the epsilon is 0, so no
    /// height passes and takeoff is not cancelled by ground still under the feet.
    /// </summary>
    private bool isRaycastGrounded()
    {
        RaycastHit shereHitInfo;

        float height = 1999f;

        var checkPosition = transform.position;
        checkPosition.y -= controller.center.y / 2f;
        var raycastOrigin = checkPosition;
        raycastOrigin.y -= controller.height;
        var sphereOrigin = raycastOrigin;
        sphereOrigin.y -= skinWidth / 2f;
        topSphere = checkPosition - new Vector3(0, controller.radius, 0);
        bottomSphere = raycastOrigin + new Vector3(0, controller.radius, 0);

        gotGroundHit = Physics.Raycast(raycastOrigin, Vector3.down, out raycastHitInfo, 3000.0f, groundLayers.value);

        if (Physics.SphereCast(bottomSphere, controller.radius, Vector3.down, out shereHitInfo, 3000.0f, groundLayers.value))
        {
            height = shereHitInfo.distance;
        }

        float groundEpsilon = GroundEpsilon;
        PositionOnGround = raycastHitInfo.point;
        
        float currentTime = Time.time;        

        if( (currentTime - lastJumpTime) <= (jumpDuration + 0.1f) )
        {
            groundEpsilon = 0f;
        }
        else if (raycastHitInfo.distance < groundEpsilon && gotGroundHit)
        {
            // Snapping only happens outside the jump window and when the ray hit ground within 0.3
            // units.
            snapControllerToGround(raycastHitInfo.point);
        }


        float targetHeight = 0;



        return (height > targetHeight - groundEpsilon && height < targetHeight + groundEpsilon);
        
    }

    void snapControllerToGround(Vector3 positionOnGround)
    {
        // Puts the ray origin exactly 0.11 above the hit point. That is inside the 0.3 snap range,
        // so the player stays pinned to the ground on later frames.
        transform.position = positionOnGround + new Vector3(0f, 0.11f + controller.height + controller.center.y / 2f , 0f);
    }


    private const float GroundEpsilon = 0.3f;

    void OnDrawGizmos()
    {
    }

    #endregion


    /// <summary>
    /// Locks control until Unstop; a zero Move still lets the CharacterController update its state.
    /// </summary>
    public void Stop()
    {
        controller.Move(Vector3.zero);
        velocity = Vector3.zero;
        this.lockControl = true;
    }

    public void Unstop()
    {
        this.lockControl = false;
    }


    /// <summary>
    /// Like Stop but keeps control unlocked, so input rebuilds velocity on the next frame.
    /// </summary>
    public void ResetVelocity()
    {
        controller.Move(Vector3.zero);
        velocity = Vector3.zero;
    }

    void EnterMotionEffects()
    {
        _inMotion = true;
    }

    void ExitMotionEffects()
    {
        _inMotion = false;
    }

    /// <summary>
    /// Only the grounded velocity uses this multiplier; airborne movement ignores it.
    /// </summary>
    public void SetSpeedMultiplier(float v)
    {
        speedMultiplier = v;
    }
}
