// Stand-in for UnityEngine.Time: the clock that Engine.Step advances (scaled and unscaled).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Here smoothDeltaTime is just deltaTime and realtimeSinceStartup is the summed step time,
        /// where Unity smooths the first over frames and reads a real clock for the second.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; private set; }
        static float levelLoadTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = Mathf.Min(dt, maximumDeltaTime) * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; }
    }
}
