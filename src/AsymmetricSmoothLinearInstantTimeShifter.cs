/*
 * Moves the time modifier toward each written target by a linear step scaled to frame time, rising
 * by InSmoothing times the target and falling by OutSmoothing, and clamps so it never passes the
 * target. Reset sets the value directly.
 */
using UnityEngine;

public class AsymmetricSmoothLinearInstantTimeShifter : InstantTimeShifter
{
    private float _smoothCurrentTimeModifier;
    public float InSmoothing { get; set; }
    public float OutSmoothing { get; set; }

    public override float CurrentTimeModifier
    {
        get { return _smoothCurrentTimeModifier; }

        set
        {
            // x is 1 at exactly 60 frames per second, so the steps are per 1/60 s of unscaled
            // time.
            var x = Time.unscaledDeltaTime*60;

            if (value > _smoothCurrentTimeModifier)
            {
                // The rise step is proportional to the target: target 1, InSmoothing 0.05 at 60
                // fps gives 0.05 per frame, reaching 1 in 20 frames.
                var up = InSmoothing*value;
                up *= x;
                _smoothCurrentTimeModifier += up;
                if (_smoothCurrentTimeModifier > value)
                {
                    _smoothCurrentTimeModifier = value;
                }
            }
            else
            {
                var down = OutSmoothing;
                down *= x;
                _smoothCurrentTimeModifier -= down;
                if (_smoothCurrentTimeModifier < value)
                {
                    _smoothCurrentTimeModifier = value;
                }
            }
        }
    }

    public override void Reset(float v = 0)
    {
        _smoothCurrentTimeModifier = v;
    }

    public AsymmetricSmoothLinearInstantTimeShifter(float inSmoothing = 0, float outSmoothing = 0)
    {
        InSmoothing = inSmoothing;
        OutSmoothing = outSmoothing;
    }
}
