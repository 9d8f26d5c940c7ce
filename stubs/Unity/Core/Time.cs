// Stand-in for Unity's UnityEngine.Time, written for this project: not Unity's code.
namespace UnityEngine
{
    // Every frame is one fixed step of Host.FrameStep game seconds.
    public static class Time
    {
        internal static double s_Time;
        internal static double s_LevelLoadTime;
        private static int s_FrameCount;

        public static float deltaTime => Host.FrameStep;
        public static float time => (float)s_Time;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);
        public static int frameCount => s_FrameCount;
        public static float realtimeSinceStartup => (float)s_Time;

        internal static void Advance()
        {
            s_FrameCount++;
            s_Time += Host.FrameStep;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_LevelLoadTime = 0;
            s_FrameCount = 0;
        }
    }
}
