/*
 * Loops an ambient AudioSource and moves its pitch toward a target set by Time.timeScale, falling
 * over downTime and rising over upTime in real seconds, with volume following pitch.
 */
using UnityEngine;

public class AmbientNoiseController : MonoBehaviour {

    public AudioSource audio;

    public float downTime = 3.0f;
    public float upTime = 5.0f;

    public float minimumScale = 0.3f;

    public float volume;

    bool ScriptsLoaded;

    // Use this for initialization
    void Start()
    {
        audio.volume = volume;
        audio.loop = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Playback starts on the first frame whose unscaled delta is under 0.1 s, and
        // ScriptsLoaded then ends the check.
        if (!ScriptsLoaded)
            if (Time.unscaledDeltaTime < 0.1f)
            {
                audio.Play();
                ScriptsLoaded = true;
            }
        // Example: with minimumScale 0.3, timeScale 0 gives a target of 0.3 and timeScale 1 gives
        // 1.
        float scaleModifier = Time.timeScale * (1.0f - minimumScale) + minimumScale;
        if (audio.pitch > scaleModifier)
        {
            audio.pitch -= Time.unscaledDeltaTime / downTime;
        }
        else
        {
            audio.pitch += Time.unscaledDeltaTime / upTime;
        }
        if (audio.pitch < minimumScale)
            audio.pitch = minimumScale;
        audio.volume = audio.pitch * volume;
    }
}
