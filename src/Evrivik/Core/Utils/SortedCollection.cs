/*
 * List kept in comparer order by inserting each item at the position that binary search finds.
 */
using System.Collections;
using System.Collections.Generic;

namespace Evrivik.Core.Utils
{
	public class SortedCollection<T> : IEnumerable<T>
	{
		private readonly List<T> items = new List<T>();
		private readonly IComparer<T> comparer;

		public SortedCollection(IComparer<T> comparer)
		{
			this.comparer = comparer;
		}

		public int Count => items.Count;

		public T this[int index] => items[index];

		public void Add(T item)
		{
			int index = items.BinarySearch(item, comparer);
			// A negative result is the complement of the insertion point. When an equal item is
			// found, the new item goes in at that item's position.
			items.Insert(index < 0 ? ~index : index, item);
		}

		public bool Remove(T item)
		{
			// Remove and Contains use equality rather than the comparer, and scan the list
			// linearly.
			return items.Remove(item);
		}

		public bool Contains(T item)
		{
			return items.Contains(item);
		}

		public void Clear()
		{
			items.Clear();
		}

		public void Sort()
		{
			items.Sort(comparer);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
