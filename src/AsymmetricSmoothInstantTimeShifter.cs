/*
 * Eases the reported time modifier toward each value written to it, using InSmoothing while the
 * target rises and OutSmoothing while it falls.
 */
using UnityEngine;

public class AsymmetricSmoothInstantTimeShifter : InstantTimeShifter
{
    private float _smoothCurrentTimeModifier;
    public float InSmoothing { get; set; }
    public float OutSmoothing { get; set; }

    public override float CurrentTimeModifier
    {
        get { return _smoothCurrentTimeModifier; }
        set
        {
            var mult = Time.unscaledDeltaTime * 60f;
            // mult ends as 1, so each write moves a fixed fraction of the gap whatever the frame
            // time.
            mult = 1;
            if (value > _smoothCurrentTimeModifier)
            {
                // Example: current 0, target 1, InSmoothing 0.9 gives 0.1 after one write;
                // InSmoothing 0 jumps straight to the target.
                _smoothCurrentTimeModifier += (value - _smoothCurrentTimeModifier) * (1f - InSmoothing) * mult;
            }
            else
            {
                _smoothCurrentTimeModifier += (value - _smoothCurrentTimeModifier) * (1f - OutSmoothing) * mult;
            }
        }
    }

    public AsymmetricSmoothInstantTimeShifter(float inSmoothing = 0, float outSmoothing = 0)
    {
        InSmoothing = inSmoothing;
        OutSmoothing = outSmoothing;
    }
}
