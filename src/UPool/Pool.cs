/*
 * Keeps reusable items of one type as a stack of idle items plus a set of items that are handed
 * out. Each item is made by a factory, which is either a parameterless constructor or a prefab
 * clone's component. The new item is given the pool through Init and parked as idle. Acquire pops
 * or creates an item, records it as allocated and calls OnAllocate. Recycle undoes this with
 * OnDeallocate and pushes the item back, and Destroy disposes of the idle items and, on request,
 * the handed-out ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UPool
{
    public class Pool<T> : AbstractPool where T : class, IPoolable
    {
        private readonly Func<T> create;
        private readonly Transform parent;
        private readonly bool toggleActive;

        private readonly Stack<T> available = new Stack<T>();
        /// <summary>
        /// Items currently handed out. Recycle checks this set first, so recycling an item that is
        /// not out, or recycling the same item twice, does nothing.
        /// </summary>
        private readonly HashSet<T> allocated = new HashSet<T>();

        public Pool(int initialSize) : this(initialSize, () => Activator.CreateInstance<T>(), null, false)
        {
        }

        /// <summary>
        /// The factory clones the prefab under parent and takes its T component. The clone must
        /// carry one, since CreateItem calls Init on whatever GetComponent returns.
        /// </summary>
        public Pool(int initialSize, GameObject prefab, Transform parent = null, bool toggleActive = false)
            : this(initialSize, () => Object.Instantiate(prefab, parent).GetComponent<T>(), parent, toggleActive)
        {
        }

        private Pool(int initialSize, Func<T> create, Transform parent, bool toggleActive)
        {
            this.create = create;
            this.parent = parent;
            this.toggleActive = toggleActive;

            for (int i = 0; i < initialSize; i++)
            {
                available.Push(CreateItem());
            }
        }

        public T Acquire()
        {
            // Reuses the most recently recycled item first, because the idle items are kept in a
            // stack. When no idle item is left, the pool grows by one.
            T item = available.Count > 0 ? available.Pop() : CreateItem();
            allocated.Add(item);
            SetActive(item, true);
            item.OnAllocate();
            return item;
        }

        public void Recycle(T item)
        {
            if (!allocated.Remove(item))
            {
                return;
            }

            item.OnDeallocate();
            SetActive(item, false);

            if (item is Component component)
            {
                // With worldPositionStays false the local position, rotation and scale values are
                // kept as they are. A null parent moves the item to the scene root.
                component.transform.SetParent(parent, false);
            }

            available.Push(item);
        }

        public override void Recycle(IPoolable item)
        {
            // The cast throws InvalidCastException when the item is not a T.
            Recycle((T)item);
        }

        public void Destroy(bool includeAllocated)
        {
            foreach (T item in available)
            {
                item.Destroy();
            }

            available.Clear();

            // After Destroy(false) the handed-out items are still tracked, so recycling them later
            // puts them back into the emptied pool.
            if (includeAllocated)
            {
                foreach (T item in allocated)
                {
                    item.Destroy();
                }

                allocated.Clear();
            }
        }

        private T CreateItem()
        {
            T item = create();
            item.Init(this);
            SetActive(item, false);
            return item;
        }

        private void SetActive(T item, bool active)
        {
            if (toggleActive && item is Component component)
            {
                component.gameObject.SetActive(active);
            }
        }
    }
}
