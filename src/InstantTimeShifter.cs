/*
 * Holds a time modifier that callers set directly until Terminate; subclasses override the
 * property to smooth each write.
 */
using UnityEngine;

public class InstantTimeShifter : ITimeShifter
{
    private bool _isTerminated;
    public virtual float CurrentTimeModifier { get; set; }

    public bool IsTerminated
    {
        get { return _isTerminated; }
    }

    public void Terminate()
    {
        _isTerminated = true;
    }

    public virtual void Reset(float v = 0)
    {
        CurrentTimeModifier = v;
    }
}
