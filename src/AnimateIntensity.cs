using UnityEngine;


/// <summary>
/// Plays the curve on the light's intensity each time the component is enabled, and restores the
/// range when disabled.
/// </summary>
public class AnimateIntensity : MonoBehaviour {

    //must be initialized in Awake/Start

    public float initRange = 1f;
    public AnimationCurve curve;
    public float multiplier;
    private Light attachedLight;
    public float startTime; // used for setting when the light began animating
    private bool started; // for enabling dim

    void OnEnable ()
    {
        multiplier = 1;
        AnimationLightStart();
    }

    void OnDisable()
    {
        // initRange is captured in Start, so disabling before Start restores the default of 1.
        gameObject.GetComponent<Light>().range = initRange;
        multiplier = 1;
    }

    void Start()
    {
        initRange = gameObject.GetComponent<Light>().range;
    }

    // Animate light
    public void AnimationLightStart()
    {
        attachedLight = gameObject.GetComponent<Light>();
        startTime = Time.time;
        started = true;
    }

    void Update () 
    {
        if (started)
        {
            // The animation runs until the time of the curve's last key.
            if (curve.length > 0 && Time.time - startTime < curve[curve.length - 1].time)
            {
                attachedLight.intensity = curve.Evaluate(Time.time - startTime) * multiplier;
            }
            else 
                {
                    started = false;
                }
        }
    }
}
