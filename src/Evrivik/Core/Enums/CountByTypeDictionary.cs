/*
 * Counts occurrences per key and keeps only keys whose count is at least one: Add increments,
 * Remove decrements and drops the key at zero, and removing an absent key does nothing.
 */
using System.Collections.Generic;

namespace Evrivik.Core.Enums
{
    public class CountByTypeDictionary<T>
    {
        private readonly Dictionary<T, int> counts = new Dictionary<T, int>();

        /// <summary>
        /// Throws KeyNotFoundException for an uncounted key, where TryGetValue returns false
        /// instead.
        /// </summary>
        public int this[T key] => counts[key];

        public void Add(T key)
        {
            // An absent key leaves count at 0, so the first Add stores 1.
            counts.TryGetValue(key, out int count);
            counts[key] = count + 1;
        }

        public void Remove(T key)
        {
            if (counts.TryGetValue(key, out int count))
            {
                if (count > 1)
                {
                    counts[key] = count - 1;
                }
                else
                {
                    counts.Remove(key);
                }
            }
        }

        public bool ContainsKey(T key)
        {
            return counts.ContainsKey(key);
        }

        public bool TryGetValue(T key, out int count)
        {
            return counts.TryGetValue(key, out count);
        }
    }
}
