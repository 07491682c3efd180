using Evrivik.Core.Singleton;

namespace Evrivik.Core.Utils
{
    /// <summary>
    /// The game's shared source of random numbers.
    /// </summary>
    public class RandomNumberGenerator : BaseSingleton<RandomNumberGenerator>
    {
        private readonly System.Random random = new System.Random();

        /// <summary>
        /// A random integer from <paramref name="min"/> (inclusive) to <paramref name="max"/> (exclusive).
        /// </summary>
        public int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        /// <summary>
        /// A random float from <paramref name="min"/> to <paramref name="max"/> (both inclusive).
        /// </summary>
        public float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
