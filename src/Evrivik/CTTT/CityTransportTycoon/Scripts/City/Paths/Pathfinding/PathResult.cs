using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding
{
    /// <summary>
    /// A PathResult is the final movement path for someone when they travel from point A to B on a PathNetwork. It the path that they will walk/drive/etc on 
    /// </summary>
    public class PathResult
    {
        /// <summary>
        /// A PathSegment is a part of a PathResult that the entity will move to first. Or in other words, a segment is represents a connection between 2 PathNodes, and its collection of positions will lead to the destination node
        /// </summary>
        public class PathSegment
        {
            /// <summary>
            /// The destination that for this sector.
            /// </summary>
            public PathNode DestinationNode { get; set; }
            /// <summary>
            /// The list of world positions that the entity will follow. This is essentially the node path, but interpolated so that it does not cut corners while travelling.
            /// </summary>
            public List<Vector3> Positions { get; set; }

            /// <summary>
            /// Positions starts empty and is filled in afterwards.
            /// </summary>
            public PathSegment(PathNode node)
            {
                DestinationNode = node;
                Positions = new List<Vector3>();
            }
        }

        public List<PathSegment> Segments { get; set; }

        public PathResult()
        {
            Segments = new List<PathSegment>();
        }

        /// <summary>
        /// Clears segments so one PathResult can be reused for another route without allocating.
        /// </summary>
        public void Reset()
        {
            Segments.Clear();
        }

        /// <summary>
        /// Grabs all of the nodes from all of the segments and returns them as a simple list in order
        /// </summary>
        /// <returns>The sum over all of the path nodes in the segments in this path result.</returns>
        public List<PathNode> GetNodes()
        {
            // Lists only each segment's destination node, in segment order. The result is empty
            // when there are no segments.
            return Segments.Select(segment => segment.DestinationNode).ToList();
        }
    }
}
