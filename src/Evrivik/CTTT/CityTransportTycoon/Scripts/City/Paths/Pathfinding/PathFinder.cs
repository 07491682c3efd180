/*
 * Runs two graph searches over a PathNetwork that share static working collections, so calls must
 * not overlap; each public method clears what it uses before starting.
 * GenerateTransportVehicleRoute walks from the address's source node one neighbour at a time and
 * returns the walk once every network node has been visited, or null if a step limit is hit.
 * GenerateRandomPath runs a shortest-distance search over link lengths, records each node's best
 * incoming link as its parent, picks a target among the farther reachable nodes, and rebuilds the
 * route by following parents back. PathFindingNodeInfo and PathFindingVertexInfo hold the per-node
 * and per-link-side state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrivik.Core;
using Evrivik.Core.Debugging;
using Evrivik.Core.PriorityQueue;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding
{
    public static class PathFinder
    {
        /// <summary>
        /// The starting capacity is replaced on each call by a resize to the network's node count +
        /// 1.
        /// </summary>
        static readonly HeapPriorityQueue<PathFindingNodeInfo> unvisited = new(10);
        static readonly List<PathFindingNodeInfo> reachableNodes = new();

        /// <summary>
        /// Search state keyed by node position; BuildNavigationResult reads the infos that the
        /// latest GenerateRandomPath left here.
        /// </summary>
        static readonly Dictionary<TileIndex, PathFindingNodeInfo> nodes = new();
        /// <summary>
        /// For each node position, holds the vertex infos of the links already met from that node.
        /// </summary>
        static readonly Dictionary<TileIndex, List<PathFindingVertexInfo>> nodeToVertexLookup = new();
        static readonly Queue<PathFindingNodeInfo> resultQueue = new();
        static readonly HashSet<PathFindingNodeInfo> visited = new();
        static readonly List<PathFindingNodeInfo> childrenNodes = new();

        /// <summary>
        /// The queue carries one node at a time: each pass dequeues the current node and enqueues
        /// only the neighbour chosen by PickBestNodeToVisit, so this is a walk rather than a
        /// priority-ordered search. A node is appended every time it is passed, so the result can
        /// repeat nodes, for example after backing out of a dead end.
        /// </summary>
        public static List<PathNode> GenerateTransportVehicleRoute(PathNetwork network, PathAddress currentAddress)
        {
            unvisited.Clear();
            unvisited.Resize(network.GetNodes().Count + 1);

            nodes.Clear();
            visited.Clear();
            childrenNodes.Clear();

            List<PathNode> visitedOrder = new();

            int visitCount = 0;
            // Step bound of nodes × links + 1, for example 5 nodes and 4 links give 21; reaching
            // it logs every unvisited node position and returns null.
            int visitLimit = (network.GetNodes().Count * network.GetLinks().Count) + 1;

            int visitOrder = 0;
            PathFindingNodeInfo initial = FindOrCreateNode(currentAddress.SourceNode);
            initial.Priority = 0;
            unvisited.Enqueue(initial, initial.Priority);

            int netNodeCt = network.GetNodes().Count;
            // Stops when the visited set holds as many nodes as the network; nodes unreachable
            // from the source keep the loop going until the step limit.
            while (visited.Count < netNodeCt)
            {
                visitCount++;
                childrenNodes.Clear();
                if (visitCount >= visitLimit)
                {
                    HashSet<TileIndex> visitedNodesPos = new();
                    foreach (PathFindingNodeInfo node in visited)
                    {
                        visitedNodesPos.Add(node.Node.NodePosition);
                    }

                    HashSet<PathNode> allNetworkNodes = new(network.GetNodes());
                    HashSet<TileIndex> notVisitedNodes = new();

                    foreach (PathNode nodeVisited in allNetworkNodes)
                    {
                        notVisitedNodes.Add(nodeVisited.NodePosition);
                    }

                    notVisitedNodes.ExceptWith(visitedNodesPos);

                    foreach (TileIndex notVisited in notVisitedNodes)
                    {
                        DebugTools.LogError("Did not visit Node: {0}", notVisited);
                    }

                    return null;
                }

                PathFindingNodeInfo visitingNode = unvisited.Dequeue();

                List<PathLink> visitingNodeLinks = network.GetLinks(visitingNode.Node);
                foreach (PathLink link in visitingNodeLinks)
                {
                    var node = link.FirstNode.NodePosition == visitingNode.Node.NodePosition
                        ? link.SecondNode
                        : link.FirstNode;
                    PathFindingNodeInfo nodeInfo = FindOrCreateNode(node);

                    childrenNodes.Add(nodeInfo);
                }

                // find best out of neighbors
                PathFindingNodeInfo bestNode = PickBestNodeToVisit(network, childrenNodes, visitingNode);
                unvisited.Enqueue(bestNode, 0); // throw away priority for already visited node condition

                visitOrder++;
                SetAsVisited(visitingNode, visitOrder);
                visitedOrder.Add(visitingNode.Node);
            }

            return visitedOrder;
        }

        private static void SetAsVisited(PathFindingNodeInfo currentNode, int visitOrder)
        {
            currentNode.Visited = true;
            currentNode.VisitOrder = visitOrder;
            visited.Add(currentNode);
        }

        /// <summary>
        /// Chooses the next node to walk to. A sole neighbour is taken even if already visited, and
        /// if every neighbour is visited the one with the lowest VisitOrder is returned, which
        /// backtracks along the walk. Otherwise an unvisited dead end (exactly one link) is taken
        /// at once, and failing that the unvisited neighbour in the best-ranked direction.
        /// </summary>
        private static PathFindingNodeInfo PickBestNodeToVisit(PathNetwork network,
            List<PathFindingNodeInfo> childrenPathFindingNodeInfos, PathFindingNodeInfo comingFromNode)
        {
            if (childrenPathFindingNodeInfos.Count == 1)
            {
                // Child is only node available
                return childrenPathFindingNodeInfos[0];
            }

            List<PathFindingNodeInfo> unvisitedNodes = new(childrenPathFindingNodeInfos);
            unvisitedNodes.RemoveAll(node => node.Visited);

            if (unvisitedNodes.Count <= 0)
            {
                List<PathFindingNodeInfo> visitedList = childrenPathFindingNodeInfos
                    .OrderBy(node => node.VisitOrder).ToList();
                return visitedList[0]; // visit the earliest
            }

            PathFindingNodeInfo toVisit = null;
            int currentPriority = 0;

            // give priority based on direction.
            foreach (PathFindingNodeInfo node in unvisitedNodes)
            {
                if (network.GetLinks(node.Node).Count == 1)
                {
                    // This is dead end. Visit first if possible.
                    return node;
                }

                // Direction ranking from the current node: West 4, South 3, East 2, North 1. The
                // strict comparison below keeps the first neighbour met when two share a rank.
                int priority = 0;
                switch (TileIndex.FindDirection(comingFromNode.Node.NodePosition, node.Node.NodePosition))
                {
                    case DirectionType.West:
                        priority = 4;
                        break;
                    case DirectionType.South:
                        priority = 3;
                        break;
                    case DirectionType.East:
                        priority = 2;
                        break;
                    case DirectionType.North:
                        priority = 1;
                        break;
                }

                if (priority > currentPriority)
                {
                    currentPriority = priority;
                    toVisit = node;
                }
            }

            return toVisit;
        }

        /// <summary>
        /// Priority holds the best known distance from startNode, summed from link.Length, and the
        /// loop runs until the queue is empty. Each link is processed once from each side, tracked
        /// by the vertex info for that node and link. Throws once the step count reaches nodes ×
        /// links + 1, and returns an empty list when no other node is reachable.
        /// </summary>
        public static List<PathNode> GenerateRandomPath(PathNetwork network, PathNode startNode)
        {
            unvisited.Clear();
            unvisited.Resize(network.GetNodes().Count + 1);

            reachableNodes.Clear();
            nodeToVertexLookup.Clear();
            nodes.Clear();

            int visitCount = 0;
            int visitLimit = (network.GetNodes().Count * network.GetLinks().Count) + 1;

            PathFindingNodeInfo initial = FindOrCreateNode(startNode);
            initial.Priority = 0;
            unvisited.Enqueue(initial, initial.Priority);

            while (unvisited.Count > 0)
            {
                visitCount++;
                if (visitCount >= visitLimit)
                {
                    throw new Exception("Visit limit exceeded, Infinite loop in PathFinder");
                }

                PathFindingNodeInfo visitingNode = unvisited.Dequeue();

                List<PathLink> visitingNodeLinks = network.GetLinks(visitingNode.Node);
                foreach (PathLink link in visitingNodeLinks)
                {
                    PathFindingVertexInfo visitingNodeToLink =
                        FindOrCreateVertex(visitingNode.Node, link);
                    if (visitingNodeToLink.Visited)
                    {
                        continue;
                    }

                    PathNode nodePos = link.FirstNode.NodePosition == visitingNode.Node.NodePosition
                        ? link.SecondNode
                        : link.FirstNode;
                    PathFindingNodeInfo other = FindOrCreateNode(nodePos);

                    double distance = visitingNode.Priority + link.Length;
                    // A shorter route replaces the parent and distance; new infos start at
                    // float.MaxValue, so the first time a node is reached always sets them.
                    if (other.Priority > distance)
                    {
                        other.Parent = visitingNodeToLink;
                        other.Priority = distance;
                    }

                    // Collects every node reached except the start as a candidate target.
                    if (!reachableNodes.Contains(other) &&
                        other.Node.NodePosition != initial.Node.NodePosition)
                    {
                        reachableNodes.Add(other);
                    }

                    // A node is queued only if it has not been processed yet and is not already
                    // waiting in the queue.
                    if (!other.Visited && !unvisited.Contains(other))
                    {
                        unvisited.Enqueue(other, other.Priority);
                    }

                    visitingNodeToLink.Visited = true;
                }

                visitingNode.Visited = true;
            }

            if (reachableNodes.Count <= 0)
            {
                DebugTools.LogError("No Path found");
                return new List<PathNode>();
            }

            PathFindingNodeInfo target = SelectRandomTarget(reachableNodes);

            List<PathNode> result = BuildNavigationResult(target);
            // BuildNavigationResult never adds the node without a parent, which is the start, so
            // it is put in front here.
            result.Insert(0, startNode);

            return result;
        }

        /// <summary>
        /// Follows Parent links back from target: each node with a parent is added and its parent's
        /// source node is queued next, so the start node is left out. Example: parents T←B←S give
        /// [T,B], reversed to [B,T]. The Contains check keeps a node from being added twice.
        /// </summary>
        private static List<PathNode> BuildNavigationResult(PathFindingNodeInfo target)
        {
            resultQueue.Clear();
            resultQueue.Enqueue(target);

            List<PathNode> result = new();

            while (resultQueue.Count > 0)
            {
                PathFindingNodeInfo visitingNode = resultQueue.Dequeue();

                if (visitingNode.Parent != null)
                {
                    PathFindingNodeInfo parentNode = FindOrCreateNode(visitingNode.Parent.SourceNode);
                    resultQueue.Enqueue(parentNode);

                    if (!result.Contains(visitingNode.Node))
                    {
                        result.Add(visitingNode.Node);
                    }
                }
            }

            result.Reverse();
            return result;
        }

        /// <summary>
        /// Sorts by distance with the farthest first, then draws an index from Range(0, Count / 2),
        /// so the choice comes from the farther front part of the list; with one candidate both
        /// bounds are 0.
        /// </summary>
        private static PathFindingNodeInfo SelectRandomTarget(List<PathFindingNodeInfo> potentialTargets)
        {
            potentialTargets = potentialTargets.OrderByDescending((node) => node.Priority).ToList();
            return potentialTargets[BaseSingleton<RandomNumberGenerator>.Instance.Range(0, potentialTargets.Count / 2)];
        }

        /// <summary>
        /// Returns the vertex info for otherNode and link, creating it, and the node's list, on
        /// first use; links are matched with Equals.
        /// </summary>
        private static PathFindingVertexInfo FindOrCreateVertex(PathNode otherNode, PathLink link)
        {
            if (nodeToVertexLookup.TryGetValue(otherNode.NodePosition, out List<PathFindingVertexInfo> vertexInfos))
            {
                foreach (PathFindingVertexInfo vertexInfo in vertexInfos)
                {
                    if (vertexInfo.Link.Equals(link))
                    {
                        return vertexInfo;
                    }
                }
            }
            else
            {
                nodeToVertexLookup.Add(otherNode.NodePosition, new List<PathFindingVertexInfo>());
            }

            PathFindingVertexInfo result = new(otherNode, link);
            nodeToVertexLookup[otherNode.NodePosition].Add(result);
            return result;
        }

        /// <summary>
        /// Returns the info for this node position, creating one with Priority float.MaxValue on
        /// first use; PathNode instances at the same position share one info.
        /// </summary>
        private static PathFindingNodeInfo FindOrCreateNode(PathNode otherNode)
        {
            if (!nodes.TryGetValue(otherNode.NodePosition, out PathFindingNodeInfo otherThing))
            {
                otherThing = new PathFindingNodeInfo(otherNode);
                nodes.Add(otherNode.NodePosition, otherThing);
            }

            return otherThing;
        }
    }

    /// <summary>
    /// Per-node search state. Priority, inherited from PriorityQueueNode, is the queue key and in
    /// GenerateRandomPath the best distance found. Parent is the link side the node was reached
    /// through, and Visited and VisitOrder record when the route walk passed it.
    /// </summary>
    public class PathFindingNodeInfo : PriorityQueueNode
    {
        public PathFindingNodeInfo(PathNode node)
        {
            Node = node;
            Priority = float.MaxValue;
        }

        public PathFindingVertexInfo Parent { get; set; }
        public PathNode Node { get; set; }
        public bool Visited { get; set; }
        public int VisitOrder { get; set; }
    }

    /// <summary>
    /// A node paired with one of its links. Visited marks that GenerateRandomPath has processed the
    /// link from SourceNode, and BuildNavigationResult steps from a node to its Parent's
    /// SourceNode.
    /// </summary>
    public class PathFindingVertexInfo
    {
        public PathFindingVertexInfo(PathNode sourceNode, PathLink link)
        {
            SourceNode = sourceNode;
            Link = link;
        }

        public PathNode SourceNode { get; set; }
        public PathLink Link { get; set; }
        public bool Visited { get; set; }
    }
}
