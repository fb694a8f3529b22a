// Stand-in for the Interpolate easing script (SHReplaySlowmo calls Interpolate.Ease): easing functions of the form
// (start, distance, elapsed, duration), for the ease types the game names.
using System;

public static class Interpolate
{
    public enum EaseType { Linear, EaseInOutSine }

    public delegate float Function(float start, float distance, float elapsedTime, float duration);

    public static Function Ease(EaseType type)
    {
        switch (type)
        {
            case EaseType.EaseInOutSine:
                return (start, distance, elapsed, duration) => -distance / 2f * ((float)Math.Cos(Math.PI * Math.Min(elapsed, duration) / duration) - 1f) + start;
            default:
                return (start, distance, elapsed, duration) => distance * Math.Min(elapsed, duration) / duration + start;
        }
    }
}
