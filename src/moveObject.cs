using UnityEngine;

/// <summary>
/// Moves the object by the offset newPosX/Y/Z over timeDuringJourney seconds. In snap mode it jumps
/// back to its start and repeats; otherwise it goes there and back in a loop. initialize sets up
/// each leg with a start point, target and start time, and Update times the travel and stop sounds
/// against that leg's clock.
/// </summary>
public class moveObject : MonoBehaviour
{
    public float newPosX;

    public float newPosY;

    public float newPosZ;

    public float timeDuringJourney = 10f;
    [Space(10f)]
    public bool noLerping;

    public bool snap;

    public bool perlinRandomMove;

    public float perlinIntesnity;

    public AudioSource audioOnStart;

    public AudioSource audioTransform;

    public AudioSource audioOnStop;

    private bool isLerpingForwards = true;

    /// <summary>
    /// Both flags start true, so during the first leg both blocks of PingPongMovement run and set
    /// the same position.
    /// </summary>
    private bool isLerpingBackwards = true;

    private Vector3 initPos;

    private Vector3 currentPos;

    private Vector3 newPos;

    private float timeStartedLerping;

    private void Awake()
    {
        this.initPos = base.gameObject.transform.position;
    }

    private void Start()
    {
        this.initialize(this.newPosX, this.newPosY, this.newPosZ);
    }

    private void initialize(float _newPosX, float _newPosY, float _newPosZ)
    {
        this.currentPos = base.gameObject.transform.position;
        // The target is relative to the current position, so each leg's offset is added to
        // wherever the object is now.
        this.newPos = new Vector3(this.currentPos.x + _newPosX, this.currentPos.y + _newPosY, this.currentPos.z + _newPosZ);
        this.timeStartedLerping = Time.time;
        if (this.audioOnStart != null)
        {
            this.audioOnStart.Play();
        }
    }

    private void Update()
    {
        if (this.snap)
        {
            this.Snapping();
        }
        else
        {
            this.PingPongMovement();
        }
        if (this.perlinRandomMove)
        {
            // All three axes get the same noise sample; the lerp above resets the position every
            // frame, so this offset does not build up during a leg.
            base.gameObject.transform.position = new Vector3(base.gameObject.transform.position.x + Mathf.PerlinNoise(Time.time, 0f) * this.perlinIntesnity, base.gameObject.transform.position.y + Mathf.PerlinNoise(Time.time, 0f) * this.perlinIntesnity, base.gameObject.transform.position.z + Mathf.PerlinNoise(Time.time, 0f) * this.perlinIntesnity);
        }
        if (this.audioOnStop != null)
        {
            // The travel sound plays from the start of the leg until one stop-clip length before
            // its end, and only if neither sound is already playing.
            if (Time.time - this.timeStartedLerping > 0f && Time.time - this.timeStartedLerping < this.timeDuringJourney - this.audioOnStop.clip.length && !this.audioOnStop.isPlaying && this.audioTransform != null && !this.audioTransform.isPlaying)
            {
                this.audioTransform.Play();
            }
            // In the last clip-length of the leg, up to 0.1 s before its end, the other sounds
            // stop and the stop sound plays; with a 10 s leg and a 2 s clip the switch comes at 8
            // s.
            if (Time.time - this.timeStartedLerping < this.timeDuringJourney - 0.1f && Time.time - this.timeStartedLerping > this.timeDuringJourney - this.audioOnStop.clip.length && !this.audioOnStop.isPlaying)
            {
                if (this.audioOnStart != null && this.audioOnStart.isPlaying)
                {
                    this.audioOnStart.Stop();
                }
                if (this.audioTransform != null && this.audioTransform.isPlaying)
                {
                    this.audioTransform.Stop();
                }
                if (this.audioOnStop != null)
                {
                    this.audioOnStop.Play();
                }
            }
        }
    }
    private void Snapping()
    {
        // Lerp clamps progress at 1; once it reaches 1, the object jumps to initPos and a new leg
        // starts from there.
        float progress = (Time.time - this.timeStartedLerping) / this.timeDuringJourney;

        base.gameObject.transform.position = Vector3.Lerp(this.currentPos, this.newPos, progress);
        if (progress >= 1f)
        {
            base.gameObject.transform.position = this.initPos;
            this.initialize(this.newPosX, this.newPosY, this.newPosZ);
        }
    }

    private void PingPongMovement()
    {
        if (this.isLerpingForwards)
        {
            float progress = (Time.time - this.timeStartedLerping) / this.timeDuringJourney;

            base.gameObject.transform.position = Vector3.Lerp(this.currentPos, this.newPos, progress);
            // With noLerping set, the forward leg does not turn around here.
            if (progress >= 1f && !this.noLerping)
            {
                this.isLerpingForwards = false;
                this.isLerpingBackwards = true;
                // The return leg starts from the reached point with the negated offset, so it ends
                // where the forward leg began.
                this.initialize(-this.newPosX, -this.newPosY, -this.newPosZ);
            }
        }
        if (this.isLerpingBackwards)
        {
            float progress = (Time.time - this.timeStartedLerping) / this.timeDuringJourney;

            base.gameObject.transform.position = Vector3.Lerp(this.currentPos, this.newPos, progress);
            if (progress >= 1f)
            {
                this.isLerpingForwards = true;
                this.isLerpingBackwards = false;
                this.initialize(this.newPosX, this.newPosY, this.newPosZ);
            }
        }
    }
}
