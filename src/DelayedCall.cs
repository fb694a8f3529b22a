/*
 * Runs one callback after a delay by tweening a dummy field on a shared singleton with HOTween and
 * calling the callback when the tween completes; starting a new call kills the previous one, so
 * only the latest pending call survives.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class DelayedCall
{
    public static DelayedCall CURRENT = null;
    public float XXX = 0.0f;
    private static Holoville.HOTween.Tweener lastTween;

    private DelayedCall() { }

    private static void Init()
    {
        if (CURRENT == null)
            CURRENT = new DelayedCall();       
    }

    public static void Invoke(TweenDelegate.TweenCallback func, float time)
    {
        Init();
        CancelLast();
        // The random end value of XXX does not matter; only the tween's duration and OnComplete
        // do.
        lastTween = HOTween.To(CURRENT, time, new TweenParms().Prop("XXX", UnityEngine.Random.Range(0f, 1f)).OnComplete(func).UpdateType(UpdateType.Update));
    }

    public static void CancelLast()
    {
        if (lastTween != null)
        {
            lastTween.Kill();
        }
    }

    public static void InvokeTimeScaleIndependent(TweenDelegate.TweenCallback func, float time)
    {
        Init();
        CancelLast();
        lastTween = HOTween.To(CURRENT, time, new TweenParms().Prop("XXX", UnityEngine.Random.Range(0f, 1f)).OnComplete(func).UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }
}
