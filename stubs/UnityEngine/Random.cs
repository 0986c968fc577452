// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine
{
    /// <summary>The engine's random numbers: one shared generator, which InitState seeds.</summary>
    public static class Random
    {
        static System.Random s_random = new System.Random();

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        /// <summary>An int from min up to but not including max (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return s_random.Next(min, max);
            return s_random.Next(max + 1, min + 1);
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)s_random.NextDouble();
        }

        /// <summary>Back to an unseeded generator (Host.Reset).</summary>
        internal static void ResetState() { s_random = new System.Random(); }
    }
}
