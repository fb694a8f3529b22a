// Stand-in for Holoville.HOTween.Core.Easing: the easing curves (Robert Penner's equations) of the ease types callers name,
// over a normalized time t in 0..1.
using System;

namespace Holoville.HOTween.Core.Easing
{
    public static class Ease
    {
        const float Back = 1.70158f, HalfPi = (float)(Math.PI / 2);

        public static float Apply(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseOutQuad: return -t * (t - 2f);
                case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case EaseType.EaseOutSine: return (float)Math.Sin(t * HalfPi);
                case EaseType.EaseInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case EaseType.EaseInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case EaseType.EaseOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case EaseType.EaseInOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 10 * (2 * t - 1)) : 0.5f * (2f - (float)Math.Pow(2, -10 * (2 * t - 1)));
                case EaseType.EaseOutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    // The elastic period is fixed at 0.3 and Back's overshoot at 1.70158, whereas
                    // HOTween lets TweenParms.Ease set the amplitude or overshoot and the period.
                    const float period = 0.3f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - period / 4) * (2 * Math.PI) / period)) + 1f;
                case EaseType.EaseOutBack: t -= 1f; return t * t * ((Back + 1f) * t + Back) + 1f;
                case EaseType.EaseInOutBack:
                    const float s = Back * 1.525f;
                    t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                case EaseType.EaseInOutBounce: return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f * OutBounce(2f * t - 1f) + 0.5f;
                default: throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
