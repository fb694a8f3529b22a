// Stand-in for UnityEngine.AnimationCurve and UnityEngine.Keyframe: keys sorted by time, evaluated by cubic Hermite
// interpolation with each key's tangents (an infinite tangent holds the value), wrapped before and after the keys.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] keyframes;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            // When timeStart equals timeEnd this divides by zero and still makes two keys; Unity's
            // Linear gives a single key at that time instead.
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])keyframes.Clone(); }
            set { keyframes = value.OrderBy(k => k.time).ToArray(); }
        }
        public int length { get { return keyframes.Length; } }
        public Keyframe this[int index] { get { return keyframes[index]; } }
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public float Evaluate(float time)
        {
            int n = keyframes.Length;
            if (n == 0) return 0f;
            if (n == 1) return keyframes[0].value;
            float first = keyframes[0].time, last = keyframes[n - 1].time;
            if (time < first) time = Wrap(time, first, last, preWrapMode);
            else if (time > last) time = Wrap(time, first, last, postWrapMode);
            int i = 1;
            while (i < n - 1 && time > keyframes[i].time) i++;
            Keyframe a = keyframes[i - 1], b = keyframes[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt
                 + (3 * s2 - 2 * s3) * b.value + (s3 - s2) * b.inTangent * dt;
        }

        static float Wrap(float t, float first, float last, WrapMode mode)
        {
            float span = last - first;
            if (span <= 0f) return first;
            if (mode == WrapMode.Loop) return first + Mathf.Repeat(t - first, span);
            if (mode == WrapMode.PingPong) return first + Mathf.PingPong(t - first, span);
            return Mathf.Clamp(t, first, last);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        /// <summary>
        /// Keys carry no weights, so every segment is plain Hermite; Unity's keyframes can also
        /// hold in and out weights that reshape it.
        /// </summary>
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }
}
