/*
 * Shared random source. Integer Range excludes max and returns min for an empty range; float Range
 * scales a value in [0, 1) into the range.
 */
using Evrivik.Core.Singleton;

namespace Evrivik.Core.Utils
{
	public class RandomNumberGenerator : BaseSingleton<RandomNumberGenerator>
	{
		private readonly System.Random random = new System.Random();

		public int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}

		public float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}
}
