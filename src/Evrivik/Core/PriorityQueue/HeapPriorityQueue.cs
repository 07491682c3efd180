/*
 * Binary min-heap priority queue in a fixed-capacity 1-based array, where slot 1 holds the next
 * node to dequeue and slot i has children 2i and 2i+1. Each node records its own QueueIndex, so
 * Contains, Remove and UpdatePriority need no search. The lowest Priority value leaves first, and
 * nodes with equal priority leave in enqueue order through InsertionIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Evrivik.Core.PriorityQueue
{
    public sealed class HeapPriorityQueue<T> : IPriorityQueue<T> where T : PriorityQueueNode
    {
        private T[] nodes;
        private int numNodes;
        /// <summary>
        /// Never reset, not even by Clear, so insertion order keeps increasing for the whole life
        /// of the queue.
        /// </summary>
        private long numNodesEverEnqueued;

        public HeapPriorityQueue(int maxNodes)
        {
            nodes = new T[maxNodes + 1];
        }

        public int Count
        {
            get { return numNodes; }
        }

        public int MaxSize
        {
            get { return nodes.Length - 1; }
        }

        public T First
        {
            get { return numNodes > 0 ? nodes[1] : null; }
        }

        public void Clear()
        {
            Array.Clear(nodes, 1, numNodes);
            numNodes = 0;
        }

        public bool Contains(T node)
        {
            // A node keeps its old QueueIndex after leaving the queue, so the slot check confirms
            // that this queue holds it at that slot.
            return node.QueueIndex > 0 && node.QueueIndex <= numNodes && nodes[node.QueueIndex] == node;
        }

        public void Enqueue(T node, double priority)
        {
            if (numNodes >= MaxSize)
            {
                throw new InvalidOperationException("Queue is full (" + MaxSize + " nodes)");
            }
            node.Priority = priority;
            numNodes++;
            nodes[numNodes] = node;
            node.QueueIndex = numNodes;
            node.InsertionIndex = numNodesEverEnqueued++;
            CascadeUp(node);
        }

        public T Dequeue()
        {
            if (numNodes == 0)
            {
                throw new InvalidOperationException("Queue is empty");
            }
            T first = nodes[1];
            Remove(first);
            return first;
        }

        public void Remove(T node)
        {
            int index = node.QueueIndex;
            T last = nodes[numNodes];
            nodes[numNodes] = null;
            numNodes--;
            // If the removed node was the last one, nothing moves; otherwise the former last node
            // fills the gap and may need to move up or down, because it came from another branch.
            if (index <= numNodes)
            {
                Place(last, index);
                OnNodeUpdated(last);
            }
        }

        /// <summary>
        /// The node must be in the queue; it keeps its InsertionIndex, so its tie order does not
        /// change.
        /// </summary>
        public void UpdatePriority(T node, double priority)
        {
            node.Priority = priority;
            OnNodeUpdated(node);
        }

        public void Resize(int maxNodes)
        {
            if (maxNodes < numNodes)
            {
                throw new InvalidOperationException("Cannot resize to " + maxNodes + " nodes while holding " + numNodes);
            }
            // Array.Resize keeps the held nodes in their slots.
            Array.Resize(ref nodes, maxNodes + 1);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Yields nodes in array order, not priority order; only the first one is guaranteed to
            // be the best.
            for (int i = 1; i <= numNodes; i++)
            {
                yield return nodes[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnNodeUpdated(T node)
        {
            int parent = node.QueueIndex / 2;
            if (parent > 0 && HasHigherPriority(node, nodes[parent]))
            {
                CascadeUp(node);
            }
            else
            {
                CascadeDown(node);
            }
        }

        private void CascadeUp(T node)
        {
            int parent = node.QueueIndex / 2;
            // The parent of slot i is i/2, so 5 goes to 2 and 2 goes to 1; at slot 1 the parent is
            // 0 and the climb stops.
            while (parent >= 1 && HasHigherPriority(node, nodes[parent]))
            {
                T parentNode = nodes[parent];
                Place(parentNode, node.QueueIndex);
                Place(node, parent);
                parent = node.QueueIndex / 2;
            }
        }

        private void CascadeDown(T node)
        {
            while (true)
            {
                int index = node.QueueIndex;
                int best = index;
                int left = 2 * index;
                if (left <= numNodes && HasHigherPriority(nodes[left], nodes[best]))
                {
                    best = left;
                }
                if (left + 1 <= numNodes && HasHigherPriority(nodes[left + 1], nodes[best]))
                {
                    best = left + 1;
                }
                // Stops when the node beats each child that exists; a slot past numNodes counts as
                // no child.
                if (best == index)
                {
                    return;
                }
                Place(nodes[best], index);
                Place(node, best);
            }
        }

        private void Place(T node, int index)
        {
            nodes[index] = node;
            node.QueueIndex = index;
        }

        private static bool HasHigherPriority(T higher, T lower)
        {
            // Ties go to the earlier enqueue: of two nodes at priority 1.0 with insertion indexes
            // 4 and 9, the node with index 4 dequeues first.
            return higher.Priority < lower.Priority || (higher.Priority == lower.Priority && higher.InsertionIndex < lower.InsertionIndex);
        }
    }
}
