// Stand-in for UnityEngine.Time (engine not available here): a simulated clock moved by the frame loop.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float fixedTime { get { return time; } }
        /// <summary>
        /// Equals time here, while Unity restarts it at each scene load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * s_TimeScale;
            time += deltaTime;
            unscaledTime += frame;
            // Counts simulated frames, while Unity reads the real clock.
            realtimeSinceStartup += frame;
            frameCount++;
        }

        internal static void AdvanceRealtime(float seconds) { realtimeSinceStartup += seconds; }

        internal static void Reset()
        {
            s_TimeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
