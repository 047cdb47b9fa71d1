// Stand-in for UnityEngine.Time (Unity is absent): follows EngineLoop.RunFrame.
namespace UnityEngine
{
    public static class Time
    {
        static float dt, unscaledDt;
        internal static bool inFixed;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
        public static float unscaledDeltaTime { get { return unscaledDt; } }
        /// <summary>
        /// This is the plain scaled delta in this stub; Unity smooths it over frames.
        /// </summary>
        public static float smoothDeltaTime { get { return dt; } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        /// <summary>
        /// This moves only once per frame here; Unity's value reads the real clock, so it also
        /// advances within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        static float levelLoadTime;

        internal static void BeginFrame(float delta)
        {
            unscaledDt = delta;
            dt = delta * timeScale;
            time += dt;
            unscaledTime += delta;
            frameCount++;
        }
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void ResetClock() { dt = unscaledDt = 0f; time = unscaledTime = levelLoadTime = 0f; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }
}
