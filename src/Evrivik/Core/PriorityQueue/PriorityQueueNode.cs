/*
 * Holds three queue values per item; only code in this assembly can set them, and subclasses can
 * also set the priority.
 */
namespace Evrivik.Core.PriorityQueue
{
    public class PriorityQueueNode
    {
        public double Priority { get; protected internal set; }

        public long InsertionIndex { get; internal set; }

        public int QueueIndex { get; internal set; }
    }
}
