/*
 * Queue of PriorityQueueNode items, each enqueued with a double priority that UpdatePriority can
 * change later; it can be enumerated, and it has a MaxSize and a Resize that takes a node count.
 */
using System.Collections.Generic;

namespace Evrivik.Core.PriorityQueue
{
    public interface IPriorityQueue<T> : IEnumerable<T> where T : PriorityQueueNode
    {
        T First { get; }

        int Count { get; }

        int MaxSize { get; }

        void Remove(T node);

        void UpdatePriority(T node, double priority);

        void Enqueue(T node, double priority);

        T Dequeue();

        void Clear();

        bool Contains(T node);

        void Resize(int maxNodes);
    }
}
