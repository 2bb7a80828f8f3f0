// Stand-in for Unity's UnityEngine.Time, written for this project to run the game under .NET.
namespace UnityEngine
{
    /// <summary>
    /// The simulated clock; UnityStandIn.PlayerLoop advances it one frame at a time.
    /// </summary>
    public static class Time
    {
        internal static double timeValue;
        internal static float deltaValue;
        internal static int frameValue;

        public static float time { get { return (float)timeValue; } }
        public static float realtimeSinceStartup { get { return (float)timeValue; } }
        public static float deltaTime { get { return deltaValue; } }
        public static int frameCount { get { return frameValue; } }

        internal static void Advance(float seconds)
        {
            frameValue++;
            deltaValue = seconds;
            timeValue += seconds;
        }

        internal static void Reset()
        {
            timeValue = 0;
            deltaValue = 0;
            frameValue = 0;
        }
    }
}
