// Stand-in for the Unity engine: Time, advanced by EngineLoop once a frame.
namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's frame clock, advanced by one frame on each BeginFrame call.
    /// </summary>
    public class Time
    {
        static float s_Time;
        static float s_UnscaledTime;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static float s_LevelLoadTime;
        static float s_StartReal = EngineLoop.RealTime;
        static int s_FrameCount;

        public static float time => s_Time;
        public static float deltaTime => s_DeltaTime;
        public static float unscaledTime => s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// Unlike Unity, nothing is smoothed here: this is the last frame's deltaTime.
        /// </summary>
        public static float smoothDeltaTime => s_DeltaTime;
        public static float realtimeSinceStartup => EngineLoop.RealTime - s_StartReal;
        public static int frameCount => s_FrameCount;
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void BeginFrame(float unscaledDelta)
        {
            if (unscaledDelta < 0f) unscaledDelta = 0f;
            s_UnscaledDeltaTime = unscaledDelta;
            s_DeltaTime = unscaledDelta * timeScale;
            s_UnscaledTime += unscaledDelta;
            s_Time += s_DeltaTime;
            s_FrameCount++;
        }

        internal static void MarkLevelLoaded() { s_LevelLoadTime = s_Time; }

        internal static void ResetClock()
        {
            s_Time = 0f;
            s_UnscaledTime = 0f;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_LevelLoadTime = 0f;
            s_FrameCount = 0;
            timeScale = 1f;
        }
    }
}
