/*
 * Moves the reported modifier by the fraction (1 − Smoothing) of the gap toward each written
 * target. Smoothing 0 follows instantly.
 */
using UnityEngine;

public class SmoothInstantTimeShifter : InstantTimeShifter
{
    private float _smoothCurrentTimeModifier;
    public float Smoothing { get; set; }

    public override float CurrentTimeModifier
    {
        get { return _smoothCurrentTimeModifier; }
        set
        {
            // Example: target 1 from 0 with Smoothing 0.5 gives 0.5, then 0.75.
            _smoothCurrentTimeModifier += (value - _smoothCurrentTimeModifier) * (1f - Smoothing);
        }
    }

    public SmoothInstantTimeShifter(float smoothing = 0)
    {
        Smoothing = smoothing;
    }
}
