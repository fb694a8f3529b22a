/*
 * Reports a constant time modifier for a fixed span of game time from construction, or until
 * Terminate.
 */
using UnityEngine;

public class SimplifiedTimeShifter : ITimeShifter
{
    public float timeShiftAmount;
    public float timeShiftDuration;
    private bool _isTerminated;
    private float _shiftingStartTime;

    public float CurrentTimeModifier
    {
        get { return timeShiftAmount; }
    }

    public bool IsTerminated
    {
        // Time.time advances with timeScale, so a shifter that slows time also lasts longer in
        // real seconds.
        get { return (_isTerminated || (Time.time - _shiftingStartTime > timeShiftDuration)); }
    }

    public void Terminate()
    {
        _isTerminated = true;
    }

    public SimplifiedTimeShifter(float duration, float amount)
    {
        _shiftingStartTime = Time.time;
        timeShiftAmount = amount;
        timeShiftDuration = duration;
    }
}
