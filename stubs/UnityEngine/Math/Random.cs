// Stand-in for UnityEngine.Random: Unity's static random source (float range inclusive, int range max-exclusive).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive >= maxExclusive)
            {
                return minInclusive;
            }
            return _random.Next(minInclusive, maxExclusive);
        }
    }
}
