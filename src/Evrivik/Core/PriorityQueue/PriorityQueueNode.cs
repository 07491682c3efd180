namespace Evrivik.Core.PriorityQueue
{
    /// <summary>
    /// An element of a <see cref="HeapPriorityQueue{T}"/>; lower priority values are dequeued first.
    /// </summary>
    public class PriorityQueueNode
    {
        /// <summary>The priority the node was enqueued with (lower comes first).</summary>
        public double Priority { get; protected internal set; }

        /// <summary>Enqueue order, used to keep equal priorities first-in first-out.</summary>
        public long InsertionIndex { get; internal set; }

        /// <summary>Position of the node in the heap array (1-based).</summary>
        public int QueueIndex { get; internal set; }
    }
}
