// Stand-in for Unity's Random (engine not available here): System.Random with a fixed default seed, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // Max excluded; min when the range is empty.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return minInclusive < maxExclusive ? rng.Next(minInclusive, maxExclusive) : minInclusive;
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}
