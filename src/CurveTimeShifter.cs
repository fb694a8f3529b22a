/*
 * Reports a time modifier read from an AnimationCurve at the game time elapsed since construction.
 * It counts as terminated once that time passes the curve's last key, or after Terminate.
 */
using UnityEngine;
using System.Linq;

public class CurveTimeShifter : ITimeShifter
{
    private bool _isTerminated = false;
    private float _shiftingStartTime;

    public AnimationCurve TimeScaleCurve { get; set; }

    public float CurrentTimeModifier
    {
        get { return TimeScaleCurve.Evaluate(Time.time - _shiftingStartTime); }
    }

    public bool IsTerminated
    {
        get
        {
            if (_isTerminated)
            {
                return true;
            }

            // Last() throws if the curve has no keys.
            return TimeScaleCurve.keys.Last().time < (Time.time - _shiftingStartTime);
        }
    }

    public void Terminate()
    {
        _isTerminated = true;
    }

    public CurveTimeShifter()
    {
        _shiftingStartTime = Time.time;
    }
}
