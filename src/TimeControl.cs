/*
 * Sets Time.timeScale each frame from the registered time shifters. The GetNew factory methods
 * create and register shifters, and callers keep the returned object to set or terminate it.
 * LateUpdate drops terminated shifters, clamps the largest modifier between minTimescale and
 * maxTimescale, and lets forcedTimeScale override the result when it is not -1. Awake resets the
 * registry and applies physics, frame rate and gameplay-modifier limits. While a level loads, the
 * limits are widened.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("GALLARIX/Time Control")]
public class TimeControl : MonoBehaviour
{
    /// <summary>
    /// Static, so shifters registered from anywhere share one list; Awake replaces the list,
    /// dropping any shifter registered before it.
    /// </summary>
    private static List<ITimeShifter> _timeShifterRegistry = new List<ITimeShifter>();
    /// <summary>
    /// -1 means no override; any other value goes to timeScale unclamped.
    /// </summary>
    static public float forcedTimeScale = -1;

    public static TimeControl Instance;

    public float minTimescale = 0.01f,maxTimescale = 1;

    const float minTimescaleStep = 0.001f;
    /// <summary>
    /// 60/3600 = 1/60 s, giving 60 physics steps per second of scaled time.
    /// </summary>
    const float referenceFixedDeltaTime = 60f/3600f; //fixed rate to ONLY be used for physics

    /// <summary>
    /// LateUpdate skips its first two calls before it touches timeScale.
    /// </summary>
    private int delayedUpdate = 2;

    bool awakeTimerDisabled;
    float awakeTimer;

    void Awake()
    {
        Instance = this;

        forcedTimeScale = -1;
        _timeShifterRegistry = new List<ITimeShifter>();

        Time.fixedDeltaTime = referenceFixedDeltaTime;
        if (Settings.Instance.LockPhysicsFramerate)
        {
            // With maximumDeltaTime equal to one physics step, a slow frame cannot run several
            // physics steps to catch up.
            Time.maximumDeltaTime = referenceFixedDeltaTime;
        }

        if(Settings.Instance.block60FPS)
        {
            Application.targetFrameRate = 60;
        }
        
        minTimescale = 0.005f;
        maxTimescale = 1;
        
        //APPLY MINIMAL TIMESCALE -- ZERO VALUE
        if (GameplayModifiers.CURRENT.MinimalTimeScaleZero)
        {
            minTimescale = 0;
        }
        
        //APPLY MINIMAL TIMESCALE -- LITTLE BIT HIGHER VALUE
        if (GameplayModifiers.CURRENT.MinimalTimeScaleHighr)
        {
            // If both modifiers are on, this later check wins and the floor is 0.03.
            minTimescale = 0.03f;
        }

        if (GameplayModifiers.CURRENT.POWER)
        {
            maxTimescale = 0.2f;
        }


        awakeTimerDisabled = false;
        awakeTimer = 0;

    }
    
    void LateUpdate()
    {

        if (delayedUpdate > 0)
        {
            delayedUpdate--;
            return;
        }

        if (!awakeTimerDisabled)
        {

            // Until scripts have loaded and the fade-in flag is set, the limits are held at 0.0055
            // to 1.10; the range test below recognises exactly these values.
            if (!LevelSetup.Instance.ScriptsLoaded || !LevelFlowControl.Instance.levelLoadedFadeInNow)
            {
                minTimescale = 5.5f / 1000f;
                maxTimescale = 1.10f;
            }
            else
            {
                //apply thresholds again once loading finished
                if (maxTimescale > 1.09f && maxTimescale < 1.11f && minTimescale > 0.0054f && minTimescale < 0.0056f)
                {
                    //APPLY MINIMAL TIMESCALE -- ZERO VALUE
                    if (GameplayModifiers.CURRENT.MinimalTimeScaleZero)
                    {
                        minTimescale = 0;
                    }

                    //APPLY MINIMAL TIMESCALE -- LITTLE BIT HIGHER VALUE
                    if (GameplayModifiers.CURRENT.MinimalTimeScaleHighr)
                    {
                        minTimescale = 0.03f;
                    }

                    if (GameplayModifiers.CURRENT.POWER)
                    {
                        maxTimescale = 0.2f;
                    }
                }

                // After one pass the loading branch is never entered again. Modifiers that are off
                // leave the loading limits in place, so with none active the range stays 0.0055 to
                // 1.10.
                awakeTimerDisabled = true;
                // Clearing levelLoadedFadeInNow consumes the signal set on LevelFlowControl.
                LevelFlowControl.Instance.levelLoadedFadeInNow = false;
            }
        }

        RemoveTerminatedTimeShifters();

        // Example: shifters at 0.3 and 0.8 with limits 0.005 to 1 give 0.8; with no shifters the
        // aggregate 0 is clamped up to minTimescale.
        var aggregateTargetTimescale = Mathf.Clamp(GetAggregateTargetTimescale(), minTimescale, maxTimescale);

        // Equals(-1f) compares exactly, so only the value -1 leaves the override off.
        if (!forcedTimeScale.Equals(-1f))
        {
            aggregateTargetTimescale = forcedTimeScale;
        }

        Time.timeScale = aggregateTargetTimescale;
    }
    
    public static float MapRange(float aValue, float aMin, float aMax, float bMin, float bMax)
    {
        // Linear map of aValue from [aMin, aMax] to [bMin, bMax]; for example, 5 in 0..10 mapped
        // to 100..200 gives 150.
        float value = bMin + (aValue - aMin) * (bMax - bMin) / (aMax - aMin);
        return value;
    }

    public static float MapRangeFast(float val, float min, float max)
    {
        // float value = min + (val-0)*(max-min)/(1-0); --> simplified to:
        float value = min + val * (max - min);
        // Example: val 0.25 between 2 and 6 gives 3.
        return value;
    }
    /// <summary>
    /// Runs before aggregation, so a finished shifter no longer holds the timescale.
    /// </summary>
    private static void RemoveTerminatedTimeShifters()
    {
        _timeShifterRegistry.RemoveAll(t => t.IsTerminated);
    }

    public static float GetAggregateTargetTimescale()
    {
        // Starting at 0 means that with no shifters, or only negative ones, the result is 0.
        var result = 0.0f;
        for (int i = 0; i < _timeShifterRegistry.Count; i++)
        {
            if (_timeShifterRegistry[i].CurrentTimeModifier > result)
            {
                result = _timeShifterRegistry[i].CurrentTimeModifier;
            }
        }

        if (float.IsNaN(result))
        {
            return 0;
        }

        return result;
    }

    public static void TerminateAllTimeShifters()
    {
        forcedTimeScale = -1;
        // Clears the list and the override; shifter objects that callers still hold no longer
        // affect the timescale.
        _timeShifterRegistry.RemoveAll(x => true);
    }

    public static CurveTimeShifter GetNewCurveTimeShifter()
    {
        // The caller must set TimeScaleCurve before the next LateUpdate, since IsTerminated reads
        // it.
        var result = new CurveTimeShifter();
        _timeShifterRegistry.Add(result);
        return result;
    }

    public static CurveTimeShifter GetNewCurveTimeShifter(AnimationCurve curve)
    {
        var result = new CurveTimeShifter()
        {
            TimeScaleCurve = curve
        };

        _timeShifterRegistry.Add(result);

        return result;
    }

    public static InstantTimeShifter GetNewInstantTimeShifter()
    {
        var result = new InstantTimeShifter();
        _timeShifterRegistry.Add(result);
        return result;
    }

    public static SmoothInstantTimeShifter GetNewSmoothInstantTimeShifter(float smoothing)
    {
        var result = new SmoothInstantTimeShifter(smoothing);
        _timeShifterRegistry.Add(result);
        return result;
    }

    public static AsymmetricSmoothInstantTimeShifter GetNewAsymmetricSmoothInstantTimeShifter(float inSmoothing, float outSmoothing)
    {
        var result = new AsymmetricSmoothInstantTimeShifter(inSmoothing,outSmoothing);
        _timeShifterRegistry.Add(result);
        return result;
    }

    /// <summary>
    /// minIn is the smallest rise the walking shifter makes per write.
    /// </summary>
    public static WalkingTimeShifter GetNewWalkingTimeShifter(float inSmoothing, float outSmoothing, float minIn)
    {
        var result = new WalkingTimeShifter(inSmoothing, outSmoothing, minIn);
        _timeShifterRegistry.Add(result);
        return result;
    }

    public static AsymmetricSmoothLinearInstantTimeShifter GetNewAsymmetricSmoothLinearInstantTimeShifter(float inSmoothing, float outSmoothing)
    {
        var result = new AsymmetricSmoothLinearInstantTimeShifter(inSmoothing, outSmoothing);
        _timeShifterRegistry.Add(result);
        return result;
    }

    /// <summary>
    /// duration counts game seconds from now.
    /// </summary>
    public static SimplifiedTimeShifter GetNewSimplifiedTimeShifter(float duration, float amount)
    {
        var result = new SimplifiedTimeShifter(duration, amount);
        _timeShifterRegistry.Add(result);
        return result;
    }
}
