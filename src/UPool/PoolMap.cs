/*
 * Groups prefab pools of one item type under arbitrary keys. InitializePool replaces any pool
 * already stored under the same key, and GetPool throws KeyNotFoundException for a key that was
 * never initialized. DestroyAllPools destroys every item, handed out or not, and then forgets the
 * pools.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UPool
{
    public class PoolMap<T> where T : class, IPoolable
    {
        private readonly Dictionary<object, Pool<T>> pools = new Dictionary<object, Pool<T>>();

        public int PoolCount => pools.Count;

        public void InitializePool(object key, int initialSize, GameObject prefab, Transform parent = null, bool toggleActive = false)
        {
            pools[key] = new Pool<T>(initialSize, prefab, parent, toggleActive);
        }

        public Pool<T> GetPool<TKey>(TKey key)
        {
            return pools[key];
        }

        public void DestroyAllPools()
        {
            foreach (Pool<T> pool in pools.Values)
            {
                pool.Destroy(true);
            }

            pools.Clear();
        }
    }
}
