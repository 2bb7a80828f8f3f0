// Stand-in for Unity's UnityEngine.Random, written for this project to run the game under .NET.
namespace UnityEngine
{
    /// <summary>
    /// Seedable random numbers (InitState). Range(int, int) excludes the maximum; Range(float, float)
    /// includes both ends.
    /// </summary>
    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            if (min >= max)
                return min;
            return generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }
}
