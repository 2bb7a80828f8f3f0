// Stand-in for Unity's UnityEngine.Time, written for this project to run the game under .NET.
namespace UnityEngine
{
    /// <summary>
    /// The simulated clock; UnityStandIn.PlayerLoop advances it one frame at a time.
    /// </summary>
    public static class Time
    {
        internal static double timeValue;
        internal static double unscaledValue;
        internal static double realtimeValue;
        internal static float deltaValue;
        internal static float unscaledDeltaValue;
        internal static int frameValue;

        public static float time { get { return (float)timeValue; } }
        public static float unscaledTime { get { return (float)unscaledValue; } }
        public static float realtimeSinceStartup { get { return (float)realtimeValue; } }
        public static float deltaTime { get { return deltaValue; } }
        public static float unscaledDeltaTime { get { return unscaledDeltaValue; } }
        public static int frameCount { get { return frameValue; } }

        internal static void Advance(float seconds)
        {
            frameValue++;
            unscaledDeltaValue = seconds;
            deltaValue = seconds;
            timeValue += deltaValue;
            unscaledValue += seconds;
            realtimeValue += seconds;
        }

        internal static void Reset()
        {
            timeValue = 0;
            unscaledValue = 0;
            realtimeValue = 0;
            deltaValue = 0;
            unscaledDeltaValue = 0;
            frameValue = 0;
        }
    }
}
