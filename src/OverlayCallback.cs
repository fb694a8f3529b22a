/*
 * Base for timed overlay hooks: after Setup sets a duration, it counts unscaled time, and once the
 * timer exceeds the duration it calls OnFinish and removes itself; subclasses override the hooks.
 */
using UnityEngine;

public class OverlayCallback : MonoBehaviour {

    [System.NonSerialized]
    public float duration;
    [System.NonSerialized]
    public float timer;

    public virtual void Update()
    {
        timer += Time.unscaledDeltaTime;
        if (duration < timer)
        {
            OnFinish();
            Clean();
        }
    }

    public virtual void Setup(float duration)
    {
        this.duration = duration;
    }

    public virtual void OnStart()
    {

    }


    public virtual void OnFinish()
    {

    }

    void Clean()
    {
        Destroy(this);
    }
}
