/*
 * Eases the time modifier toward each written target with separate in and out smoothing, like the
 * asymmetric smoother, but each rise is at least MinIn, so rising never stalls near the target.
 */
using UnityEngine;

public class WalkingTimeShifter : InstantTimeShifter
{
    private float _smoothCurrentTimeModifier;
    public float InSmoothing { get; set; }
    public float OutSmoothing { get; set; }
    public float MinIn { get; set; }

    public override float CurrentTimeModifier
    {
        get { return _smoothCurrentTimeModifier; }
        set
        {
            var mult = Time.unscaledDeltaTime * 60f;
            mult = 1;
            if (value > _smoothCurrentTimeModifier)
            {
                var dif = (value - _smoothCurrentTimeModifier) * (1f - InSmoothing) * mult;
                // Example: gap 0.01, InSmoothing 0.9 and MinIn 0.05 give 0.001, raised to 0.05, so
                // the value ends 0.04 above the target; the next write then falls using
                // OutSmoothing.
                if (dif < MinIn * mult)
                {
                   dif = MinIn * mult;
                }
                _smoothCurrentTimeModifier += dif;
            }
            else
            {
               var dif = (value - _smoothCurrentTimeModifier) * (1f - OutSmoothing) * mult;
                _smoothCurrentTimeModifier += dif;
            }
        }
    }

    public WalkingTimeShifter(float inSmoothing = 0, float outSmoothing = 0, float minIn = 0)
    {
        InSmoothing = inSmoothing;
        OutSmoothing = outSmoothing;
        MinIn = minIn;
    }
}
