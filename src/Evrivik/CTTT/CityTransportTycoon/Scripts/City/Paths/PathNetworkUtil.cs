using System.Collections.Generic;
using System.Linq;
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths
{
    /// <summary>
    /// Path study utilities that we use all over the place, mostly for visiting new sectors and position calculations.
    /// </summary>
    public static class PathNetworkUtil
    {
        /// <summary>
        /// This function takes in a link and returns ALL of the tiles contained in that link. Remember, this means all tiles, not just the ones that are intersections, or only at the node positions.
        /// </summary>
        /// <param name="link">The link we want city tiles from.</param>
        /// <returns>The cities tiles that are connected to form the link requsted.</returns>
        public static List<CityTile> GetCityTiles(PathLink link)
        {
            // Despite the name, this collects every tile along the link, both end tiles included.
            List<CityTile> intersections = new List<CityTile>();
            
            // Determines the direction we want to go, by finding out which direction the second node is relative to the first.
            DirectionType direction = DirectionType.None;
            
            // Vertical offset is tested first. This works only because a link runs along a single
            // row or column.
            if (link.SecondNode.NodePosition.y > link.FirstNode.NodePosition.y)
            {
                direction = DirectionType.North;
            }
            else if (link.SecondNode.NodePosition.y < link.FirstNode.NodePosition.y)
            {
                direction = DirectionType.South;
            }
            else if (link.SecondNode.NodePosition.x > link.FirstNode.NodePosition.x)
            {
                direction = DirectionType.East;
            }
            else if (link.SecondNode.NodePosition.x < link.FirstNode.NodePosition.x)
            {
                direction = DirectionType.West;
            }

            // Sets up the firstTile and secondTile so they know where to start and end. We then search in that direction for all of the tiles that make up that link.
            CityTile firstTile = Core.Singleton.BaseSingleton<City>.Instance.TileCollection[link.FirstNode.NodePosition.x, link.FirstNode.NodePosition.y];
            CityTile secondTile = Core.Singleton.BaseSingleton<City>.Instance.TileCollection[link.SecondNode.NodePosition.x, link.SecondNode.NodePosition.y];

            // The walk steps from the first node toward the second and stops only on reaching it.
            // For example, a link from (0,0) to (0,3) gives North and the tiles (0,0), (0,1),
            // (0,2), (0,3).
            do
            {
                if (!intersections.Contains(firstTile))
                {
                    // Add the tile if we did not already add it.
                    intersections.Add(firstTile);
                }

                firstTile = firstTile.GetNeighbour(direction);
            } while (firstTile != secondTile);

            // The loop exits before adding secondTile, so it is appended here.
            if (!intersections.Contains(secondTile))
            {
                intersections.Add(secondTile);
            }

            return intersections;
        }

        /// <summary>
        /// Given a link and a position, determine if the position falls within that link (so along the length of the link)
        /// </summary>
        /// <param name="link">The link to check for the position on</param>
        /// <param name="gridPosition">The position in grid space to check</param>
        /// <returns>true if the position falls within a link, false otherwise</returns>
        public static bool IsWithinPathLink(PathLink link, Point gridPosition)
        {
            // Two range checks per axis cover either node order. For example, a link from (6,5) to
            // (2,5) contains (4,5) but not (4,6).
            var direction = TileIndex.FindDirection(link.FirstNode.NodePosition, link.SecondNode.NodePosition);

            // Links are only horizontal or vertical (so only N, E, S or W); diagonal directions never match.
            switch (direction)
            {
                // Any direction not listed falls through to false.
                case DirectionType.West:
                case DirectionType.East:
                    // OFF X AXIS (North East top corner)
                    if (gridPosition.x >= link.FirstNode.NodePosition.x && gridPosition.x <= link.SecondNode.NodePosition.x)
                    {
                        if (gridPosition.y == link.FirstNode.NodePosition.y)
                        {
                            return true;
                        }
                    }

                    // OFF X AXIS (South West bottom corner)
                    if (gridPosition.x >= link.SecondNode.NodePosition.x && gridPosition.x <= link.FirstNode.NodePosition.x)
                    {
                        if (gridPosition.y == link.FirstNode.NodePosition.y)
                        {
                            return true;
                        }
                    }
                    break;

                // For vertical links the x coordinate must match and y must lie between the two
                // ends, inclusive.
                case DirectionType.South:
                case DirectionType.North:
                    // OFF Y AXIS (North top corner)
                    if (gridPosition.y >= link.FirstNode.NodePosition.y && gridPosition.y <= link.SecondNode.NodePosition.y)
                    {
                        if (gridPosition.x == link.FirstNode.NodePosition.x)
                        {
                            return true;
                        }
                    }

                    // OFF Y AXIS (South bottom corner)
                    if (gridPosition.y >= link.SecondNode.NodePosition.y && gridPosition.y <= link.FirstNode.NodePosition.y)
                    {
                        if (gridPosition.x == link.FirstNode.NodePosition.x)
                        {
                            return true;
                        }
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Give a set of nodes and a network, this will determine if the nodes are all linked together in order with the network.
        /// 
        /// This function should alwasy be run before a path finding algorithm, however we do not check for this in the algorithms because this can be very expensive.
        /// </summary>
        /// <param name="nodes">The set of nodes that we want to confirm are ordered.</param>
        /// <param name="network">The network to search on.</param>
        /// <returns>True if the path is valid, false if it is not (so that you know not to go find it).</returns>
        public static bool IsPathValid(List<PathNode> nodes, PathNetwork network)
        {
            // An empty list is never a valid path. A single node is valid as long as it exists in
            // the network.
            if (nodes.Count <= 0) { return false; }

            // The loop stops one short so nodes[i + 1] stays in range. The last node's presence is
            // checked after the loop.
            for (int i = 0; i < nodes.Count - 1; ++i)
            {
                if (network.GetNode(nodes[i].NodePosition) == null) { return false; }

                if (!network.LinkExists(nodes[i], nodes[i + 1])) { return false; }
            }

            return network.GetNode(nodes[nodes.Count - 1].NodePosition) != null;
        }

        /// <summary>
        /// Finds a starting node to assume for a path finding use case. This is the same calculation (more or less) so we put it in a common place.
        /// </summary>
        /// <param name="network">The network to search on.</param>
        /// <param name="position">The position to fetch the path from.</param>
        /// <returns>A PathAddress object if an addres was able to be found from the link, or null if we bunged up.</returns>
        public static PathAddress FindStartingAddress(PathNetwork network, Vector3 position)
        {
            foreach (var link in network.GetLinks())
            {
                // A node's cell lies on every link that ends there, so the first match in the
                // set's order is taken.
                if (IsWithinPathLink(link, CityUtils.WorldToGrid(position, 1, 1, true)))
                {
                    // Picks the nearer end of the link. Ties go to SecondNode because the
                    // comparison is strict.
                    PathNode node = Vector3.Distance(position, CityUtils.IndexToWorld(link.FirstNode.NodePosition, 1, 1, 0f)) <
                                    Vector3.Distance(position, CityUtils.IndexToWorld(link.SecondNode.NodePosition, 1, 1, 0f))
                                        ? link.FirstNode
                                        : link.SecondNode;

                    return new PathAddress(node, link);
                }
            }

            // A position outside every link logs an error and returns null.
            Core.Debugging.DebugTools.LogError("Position {0} is not within any path link's on network", position);
            return null;
        }

        /// <summary>
        /// Given a network and a position, find the node in the network that is closest to the position.
        /// </summary>
        /// <param name="network">The network to search on.</param>
        /// <param name="position">The position to search.</param>
        /// <returns>The closest node, or null if there was a failure.</returns>
        public static PathNode FindClosestNode(PathNetwork network, Vector3 position)
        {
            var nodes = network.GetNodes();

            PathNode closest = null;
            // Holds the best distance found so far. An empty network returns null, and ties keep
            // the earlier node.
            float maxDistance = float.MaxValue;

            foreach (PathNode node in nodes)
            {
                float distance = Vector3.Distance(position, CityUtils.IndexToWorld(node.NodePosition, 1, 1, 0f));

                if (distance < maxDistance)
                {
                    maxDistance = distance;
                    closest = node;
                }
            }

            return closest;
        }
    }
}
