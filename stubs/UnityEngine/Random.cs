// Stand-in for Unity's Random (engine not available here): System.Random with a fixed default seed, so tests repeat;
// the player (stubs/Player/Program.cs) seeds it anew at each launch, as Unity does.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        // System.Random's first draws follow the seed's order (neighbouring seeds give nearly the same value), so the
        // seed is scrambled first, as a seeded generator's draws must not follow it.
        public static void InitState(int seed)
        {
            uint h = (uint)seed;
            h = (h ^ (h >> 16)) * 0x7feb352du;
            h = (h ^ (h >> 15)) * 0x846ca68bu;
            rng = new System.Random((int)((h ^ (h >> 16)) & int.MaxValue));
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
