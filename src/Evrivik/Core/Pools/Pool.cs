using System.Collections.Generic;

namespace Evrivik.Core.Pools
{
    /// <summary>
    /// A pool of plain objects: recycled instances are handed out again before new ones are built.
    /// </summary>
    public class Pool<T> where T : class, new()
    {
        private readonly Stack<T> available = new Stack<T>();

        public T Acquire()
        {
            return available.Count > 0 ? available.Pop() : new T();
        }

        public void Recycle(T item)
        {
            available.Push(item);
        }
    }
}
