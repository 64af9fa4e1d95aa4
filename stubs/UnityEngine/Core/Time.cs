// Stand-in for UnityEngine.Time (the Unity engine is not on this machine): a fixed step per frame that
// Engine.Step advances, with timeScale and unscaled time.
namespace UnityEngine
{
    public static class Time
    {
        private static float sDeltaTime;
        internal static bool inFixedStep;
        internal static float levelLoadTime;

        public static float deltaTime { get => inFixedStep ? fixedDeltaTime : sDeltaTime; internal set => sDeltaTime = value; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; internal set; }

    }
}
