// Stand-in for UnityEngine.Random: written from the game's calls.
using System;

namespace UnityEngine
{
    // Xorshift128, seeded the way the engine seeds it.
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static int currentSeed;

        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            currentSeed = seed;
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed { get => currentSeed; set => InitState(value); }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
        }

        // 0..1, both ends included.
        public static float value => (Next() & 0x007FFFFFu) * (1f / 8388607f);

        public static float Range(float min, float max)
        {
            float t = value;
            return min * t + (1f - t) * max;
        }

        // max is excluded; when min > max the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max) return min + (int)(Next() % (uint)(max - min));
            if (min > max) return min - (int)(Next() % (uint)(min - max));
            return min;
        }

        [Obsolete("Use Random.Range instead")]
        public static float RandomRange(float min, float max) => Range(min, max);

        [Obsolete("Use Random.Range instead")]
        public static int RandomRange(int min, int max) => Range(min, max);

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(1f - z * z);
                return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(Range(0f, 1f));
                return new Vector2(r * (float)Math.Cos(a), r * (float)Math.Sin(a));
            }
        }

        public static Quaternion rotation
        {
            get
            {
                var q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                float m = (float)Math.Sqrt(Quaternion.Dot(q, q));
                if (m < 1e-5f) return Quaternion.identity;
                float s = q.w < 0f ? -1f / m : 1f / m;
                return new Quaternion(q.x * s, q.y * s, q.z * s, q.w * s);
            }
        }
    }
}
