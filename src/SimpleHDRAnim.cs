/*
 * Animates the _HDRPhaseB material float of a renderer or renderer wrapper through fade-in, hold
 * and fade-out curves, and reports the latest value to a keyframe recorder. One of the public Init
 * overloads must run before Update, since the curves and durations come from it.
 */
using UnityEngine;

class SimpleHDRAnim : MonoBehaviour, IMaterialParameterRecorder {

    private AnimationCurve fadeInCurve;
    private AnimationCurve fadeOutCurve;
    private float time;

    private float delay; // wait after fadeIn before fadeOut

    private float fadeInTime;
    private float fadeOutTime;

    Renderer renderer = null;
    RendererWrapper rendererWrapper = null;

    int hdrPhaseB;

    LanridorThis lanridorThis;

    bool unregistered;

    float value;

    public void Init(RendererWrapper rendererWrapper, AnimationCurve fadeInCurve, AnimationCurve fadeOutCurve, float delay = 0f)
    {
        this.rendererWrapper = rendererWrapper;
        Init(fadeInCurve, fadeOutCurve, delay);
    }

    public void Init(Renderer renderer, AnimationCurve fadeInCurve, AnimationCurve fadeOutCurve, float delay = 0f)
    {
        this.renderer = renderer;
        Init(fadeInCurve, fadeOutCurve, delay);
    }

    protected void Init(AnimationCurve fadeInCurve, AnimationCurve fadeOutCurve, float delay = 0f)
    {
        this.fadeInCurve = fadeInCurve;
        this.fadeOutCurve = fadeOutCurve;
        this.delay = delay;

        // Each phase lasts until the time of its curve's last key, so each curve needs at least
        // one key.
        fadeInTime = fadeInCurve.keys[fadeInCurve.length - 1].time;
        fadeOutTime = fadeOutCurve.keys[fadeOutCurve.length - 1].time;

        hdrPhaseB = Shader.PropertyToID("_HDRPhaseB");
    }

    void Update () {
        time += Time.deltaTime;
        value = 0;

        // With a 1 s fade-in, a 0.5 s delay and a 2 s fade-out: at 1.2 s the final fade-in value
        // is held, at 2.0 s the fade-out curve is read at 0.5, and from 3.5 s on the value stays
        // 0.
        if (time < this.fadeInTime)
        {
            value = fadeInCurve.Evaluate(time);
        }
        else if (time < fadeInTime + delay)
        {
            value = fadeInCurve.Evaluate(fadeInTime);
        }
        else if (time < fadeInTime + delay + fadeOutTime)
        {
            value = fadeOutCurve.Evaluate(time - (delay + fadeInTime));
        }

        if (rendererWrapper != null)
        {
            rendererWrapper.material.SetFloat(hdrPhaseB, value);
        }
        else if (renderer != null)
        {
            renderer.material.SetFloat(hdrPhaseB, value);
        }
    }

    public void RecordMaterialValue(LanridorObjectGenericKeyFrame keyFrame)
    {
        keyFrame.AddMaterialValue("_HDRPhaseB", value);
    }
}
