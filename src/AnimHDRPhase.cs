/*
 * Runs a timed disappear animation on an object. It first waits out a scaled-time delay, then
 * counts unscaled time past a second delay, and samples an HDR phase curve and a scale curve at
 * that elapsed time. The phase, and optionally a vertex scale matrix, is written into the
 * materials of the registered renderers or renderer wrappers; otherwise the transform itself is
 * scaled. The static AddAnimHDRPhaseComponent helpers attach or re-enable the component and
 * register one renderer, and OnEnable resets the clocks so that re-enabling restarts the
 * animation. When the elapsed time reaches Duration, Stop deactivates or destroys the object,
 * resets child particle systems and invokes the optional callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.CameraEffects;

public class AnimHDRPhase : MonoBehaviour, IMaterialParameterRecorder
{
    public float Duration = 1.0f;
    public float UnscaledTimeDelay = 0.0f;
    public float ScaledTimeDelay = 0.0f;
    /// <summary>
    /// _scaledTime counts scaled seconds until ScaledTimeDelay is reached; only after that does
    /// _time start counting unscaled seconds.
    /// </summary>
    private float _time, _scaledTime;
    public List<Component> Renderers = new List<Component>();

    /// <summary>
    /// Static and shared by every instance; it is looked up once from the AudioManager clip table
    /// in the first Awake.
    /// </summary>
    public static GameObject disappearSound;
    /// <summary>
    /// Not reset in OnEnable, so a re-enabled component does not play the disappear sound a second
    /// time.
    /// </summary>
    private bool playedSound = false;

    public delegate void OnAnimStop(AnimHDRPhase anim);
    private OnAnimStop onAnimStop;

    public bool DestroyOnAnimEnd = false;

    /// <summary>
    /// When true, Awake copies Duration and ScaledTimeDelay from StaticParticles.CURRENT, and both
    /// curves are read from those defaults every frame instead of from the fields below;
    /// UnscaledTimeDelay is never taken from the defaults.
    /// </summary>
    public bool UseDefaults = true;
    public AnimationCurveWrapper HDRPhaseCurve = new AnimationCurveWrapper("HDRPhase", Color.magenta);
    public AnimationCurveWrapper ScaleCurve = new AnimationCurveWrapper("Scale", Color.magenta);

    private int hdrProperty;

    private LanridorThis lanridorThis;

    /// <summary>
    /// Last HDR phase written to the materials; it only changes on frames where some renderer is
    /// visible, and RecordMaterialValue reports it.
    /// </summary>
    private float value;

    public bool UseVertexScale = false;
    public Transform VertexScaleTransform;
    int world2LocalScaledObjectProperty;
    int useVertexScaleProperty;

    void Awake()
    {
        // AddComponent runs Awake immediately, so when the helper below adds the component, its
        // ScaledTimeDelay assignment overrides this default.
        if (UseDefaults)
        {
            Duration         = StaticParticles.CURRENT.AnimHDRPhaseDefault.Duration;
            ScaledTimeDelay  = StaticParticles.CURRENT.AnimHDRPhaseDefault.ScaledTimeDelay;
        }
        if (disappearSound == null)
        {
            disappearSound = AudioManager.AudioClipsGameObjects["Sounds/particle_disappear"];
        }
        // The property IDs are only resolved here, so UseVertexScale has to be set before Awake
        // runs for the matrix writes to target the right properties.
        if (UseVertexScale)
        {
            world2LocalScaledObjectProperty = Shader.PropertyToID("_World2LocalScaledObject");
            useVertexScaleProperty = Shader.PropertyToID("_UseVertexScale");
        }
    }

    /// <summary>
    /// Add a HDR anim to desired scenarios.
    /// </summary>
    public static AnimHDRPhase AddAnimHDRPhaseComponent(GameObject gameObject, float unscaledTimeDelayMin, float unscaledTimeDelayMax, float scaledTimeDelay, OnAnimStop onAnimStop = null)
    { 
        // Picks a uniform random unscaled delay between min and max, then delegates to the
        // overload below.
        return AddAnimHDRPhaseComponent(gameObject, UnityEngine.Random.RandomRange(unscaledTimeDelayMin, unscaledTimeDelayMax), scaledTimeDelay, onAnimStop);
    }

    public static AnimHDRPhase AddAnimHDRPhaseComponent(GameObject gameObject, float unscaledTimeDelay = 0.0f, float scaledTimeDelay = 0.0f, OnAnimStop onAnimStop = null)
    {
        // Reuses an existing component and re-enables it, which restarts the clocks through
        // OnEnable if it was disabled; each call still appends another renderer entry to the list.
        AnimHDRPhase animHDRPhase = gameObject.GetComponent<AnimHDRPhase>();
        if (animHDRPhase == null)
        {
            animHDRPhase = gameObject.AddComponent<AnimHDRPhase>();
        }
        else
        {
            animHDRPhase.enabled = true;
        }
        // A RendererWrapper is preferred over a plain Renderer; if neither exists, a null entry is
        // added, and the as-casts in Update and AreRenderersVisible skip it.
        RendererWrapper rendererWrapper = gameObject.GetComponent<RendererWrapper>();
        if (rendererWrapper != null)
            animHDRPhase.Renderers.Add(rendererWrapper);
        else
            animHDRPhase.Renderers.Add(gameObject.GetComponent<Renderer>());

        animHDRPhase.UnscaledTimeDelay = unscaledTimeDelay;
        animHDRPhase.ScaledTimeDelay   = scaledTimeDelay;
        animHDRPhase.onAnimStop        = onAnimStop;
        return animHDRPhase;
    }

    private void OnEnable()
    {
        _time = 0.0f;
        _scaledTime = 0.0f;
        hdrProperty = Shader.PropertyToID("_HDRPhase");
    }

    private void Update()
    {
        // Scaled delay first, so slow motion stretches this wait, then unscaled time drives the
        // curves.
        if (_scaledTime < ScaledTimeDelay)
        {
            _scaledTime += Time.deltaTime;
        }
        else
        {
            float factor = 0.0f;
            _time += Time.unscaledDeltaTime;
            if (_time > UnscaledTimeDelay)
            {
                // factor is the number of unscaled seconds since both delays ended; for example,
                // with UnscaledTimeDelay 0.5 and 1.2 s counted, factor is 0.7.
                factor = _time - UnscaledTimeDelay;
            }
            float scaleValue = GetScaleCurve().Evaluate(factor);

            Matrix4x4 scaleMatrix = Matrix4x4.identity;
            if (UseVertexScale)
            {
                Matrix4x4 scaleMatrix0 = Matrix4x4.Scale(new Vector3(scaleValue, scaleValue, scaleValue));
                // Maps world points into VertexScaleTransform's local space, scales them uniformly
                // there, and maps them back, giving a world-space scale about that transform's
                // pivot.
                scaleMatrix = VertexScaleTransform.worldToLocalMatrix.inverse * scaleMatrix0 * VertexScaleTransform.worldToLocalMatrix;
            }
            
            // When no renderer is visible, the material writes are skipped and value keeps its
            // previous frame's number.
            if (AreRenderersVisible())
            {
                value = GetHDRPhaseCurve().Evaluate(factor);
                for (int i = 0; i < Renderers.Count; i++)
                {
                    Component rendererComponent = Renderers[i];
                    Renderer rend = rendererComponent as Renderer;
                    if (rend != null)
                    {
                        // Reading Renderer.material gives this renderer its own material instance,
                        // so the phase does not leak to other objects sharing the asset.
                        rend.material.SetFloat(hdrProperty, value);
                        if (UseVertexScale)
                        {
                            rend.material.SetMatrix(world2LocalScaledObjectProperty, scaleMatrix);
                            rend.material.SetFloat(useVertexScaleProperty, 1.0f);
                        }
                    }
                    RendererWrapper rendWrapper = rendererComponent as RendererWrapper;
                    if (rendWrapper != null)
                    {
                        rendWrapper.material.SetFloat(hdrProperty, value);
                        if (UseVertexScale)
                        {
                            rendWrapper.material.SetMatrix(world2LocalScaledObjectProperty, scaleMatrix);
                            rendWrapper.material.SetFloat(useVertexScaleProperty, 1.0f);
                        }
                    }
                }
            }
            // Without vertex scaling, the scale curve is applied to the transform instead.
            if (!UseVertexScale)
            {
                transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
            }
            // The sound plays once, on the first frame the scale curve drops below 0.5.
            if (scaleValue < 0.5f && !playedSound)
            {
                AudioManager.Instance.PlaySound(disappearSound, transform.position);
                playedSound = true;
            }
            // Duration is measured from the end of both delays, not from enabling.
            if (factor >= Duration)
            {
                Stop();
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any entry is visible; an empty list returns false, so nothing is
    /// written to the materials.
    /// </summary>
    private bool AreRenderersVisible()
    {
        for (int i = 0; i < Renderers.Count; i++)
        {
            RendererWrapper rendWrapper = Renderers[i] as RendererWrapper;
            if (rendWrapper != null && rendWrapper.isVisible)
            {
                return true;
            }
            Renderer rend = Renderers[i] as Renderer;
            if (rend != null && rend.isVisible)
            {
                return true;
            }
        }
        return false;
    }

    private void Stop()
    {
        // Destroy is deferred to the end of the frame, so the child reset and the callback below
        // still run on the object.
        if (DestroyOnAnimEnd)
        {
            LanridorThisExtensionMethods.ReleaseRecorders(gameObject);
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }

        // Child particle systems are stopped, cleared and hidden so the object starts clean if it
        // is activated again.
        foreach (Transform child in transform)
        {
            if (child.GetComponent<ParticleSystem>() != null)
            {
                ParticleSystem parts = child.GetComponent<ParticleSystem>();
                parts.Stop();
                parts.time = 0;
                parts.Clear(true);
                parts.GetComponent<Renderer>().enabled = false;
            }

        }
        if (onAnimStop != null)
        {
            onAnimStop(this);
        }
    }

    private AnimationCurveWrapper GetHDRPhaseCurve()
    {
        return UseDefaults ? StaticParticles.CURRENT.AnimHDRPhaseDefault.HDRPhaseCurve : HDRPhaseCurve;
    }

    private AnimationCurveWrapper GetScaleCurve()
    {
        return UseDefaults ? StaticParticles.CURRENT.AnimHDRPhaseDefault.ScaleCurve : ScaleCurve;
    }

    /// <summary>
    /// Stores the last phase under the same shader property name that Update writes.
    /// </summary>
    public void RecordMaterialValue(LanridorObjectGenericKeyFrame keyFrame)
    {
        keyFrame.AddMaterialValue("_HDRPhase", value);
    }
}
