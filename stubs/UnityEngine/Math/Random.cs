// Stand-in for UnityEngine.Random (Unity engine math), written from the game's calls.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        internal static void InitState(int seed) { rng = new System.Random(seed); }

        // Both ends included.
        public static float Range(float min, float max)
        {
            double t = rng.Next() / (double)(int.MaxValue - 1);
            return (float)(min + (max - min) * t);
        }

        // max excluded; min returned when min == max; when min > max the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + rng.NextInt64((long)max - min));
            if (min == max) return min;
            return (int)(min - rng.NextInt64((long)min - max));
        }
    }
}
