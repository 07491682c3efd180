/*
 * Turns an ordered list of path nodes into world-space waypoints for a vehicle, with one
 * PathResult segment per node. BuildPath fills segment 0 from the starting link. It fills each
 * interior segment with the tiles of the incoming link followed by the curve through that node
 * toward the next one. It fills the last segment with the incoming tiles plus a final stop point.
 * Every waypoint comes from PathCurveRepository at a tile's world position, shifted by a lane
 * offset that CalculateOffset picks from the tile's infrastructure type and the vehicle's
 * LanePreferences. Tiles are read from the City singleton, and FlipOnDeadEnd may move the
 * vehicle's transform directly.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Evrivik.Core.Singleton;
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding
{
    public static class PathBuilder
    {
        /// <summary>
        /// Width of one lane in world units, 5/3 ≈ 1.667; every lane offset below is built from it.
        /// </summary>
        public const float LANE_SIZE = 5f / 3f;
        /// <summary>
        /// Offset to the centre of the first lane, ≈ 0.833; each further lane adds LANE_SIZE, so
        /// the second lane centre is ≈ 2.5 and the third ≈ 4.167.
        /// </summary>
        public const float HALF_LANE_OFFSET = 5f / 3f / 2f;
        public const float RAIL_OFFSET = LANE_SIZE * 1f;
        /// <summary>
        /// Largest distance between the vehicle and the reversed start point at which FlipOnDeadEnd
        /// snaps the transform there; a vehicle farther away is left where it is.
        /// </summary>
        public const float TURNAROUND_DISTANCE = 10f;

        /// <summary>
        /// Inputs for one BuildPath call: Nodes is the route in travel order, StartingLink is the
        /// link the vehicle starts on and must touch Nodes[0], CurrentPosition is the vehicle's
        /// world position used to drop tiles already passed, and VehicleTransform is what
        /// FlipOnDeadEnd may reposition.
        /// </summary>
        public struct PathBuilderRequest
        {
            public List<PathNode> Nodes { get; set; }
            public PathNetwork Network { get; set; }
            public Vector3 CurrentPosition { get; set; }
            public LanePreferences LanePreferences { get; set; }
            public PathLink StartingLink { get; set; }
            public Transform VehicleTransform { get; set; }
        }

        /// <summary>
        /// Segments are created first, one per node, and then filled in order: start, interior,
        /// last. Segment i holds the waypoints leading into node i, plus the curve through it
        /// toward node i+1 where there is a next node.
        /// </summary>
        public static PathResult BuildPath(PathBuilderRequest request)
        {
            PathResult pathResult = new();
            // With zero or one node there is nothing to connect, so null is returned instead of an
            // empty result.
            if (request.Nodes.Count <= 1)
            {
                return null;
            }

            // Add first set of nodes
            for (int i = 0; i < request.Nodes.Count; i++)
            {
                pathResult.Segments.Add(new PathResult.PathSegment(request.Nodes[i]));
            }

            BuildPathToStartNode(request, pathResult);

            // Only interior nodes are handled here, because each needs a previous node to find the
            // incoming link and a next node to choose the turn. Example with nodes [A,B,C,D]: i=1
            // builds A→B turning toward C, and i=2 builds B→C turning toward D.
            for (int i = 1; i < request.Nodes.Count - 1; i++)
            {
                List<PathLink> links = request.Network.GetLinks(request.Nodes[i]);
                // This is null when none of node i's links leads back to node i-1.
                PathLink currentLink = FindCurrentLink(request, links, i);

                List<Vector3> result = BuildPath(request, currentLink, request.Nodes[i - 1], request.Nodes[i],
                    request.Nodes[i + 1]);
                pathResult.Segments[i].Positions.AddRange(result);
            }

            // The last node has no following node, so it gets a plain stop point instead of a
            // curve.
            BuildPathToLastNode(request, pathResult);

            return pathResult;
        }

        /// <summary>
        /// Fills the final segment with the tiles of the link from the second-to-last node,
        /// followed by the entry position on the last node's tile, all in the direction of arrival.
        /// </summary>
        private static void BuildPathToLastNode(PathBuilderRequest request, PathResult result)
        {
            int lastNodeIdx = request.Nodes.Count - 1;

            List<PathLink> links = request.Network.GetLinks(request.Nodes[request.Nodes.Count - 1]);

            PathLink currentLink = FindCurrentLink(request, links, lastNodeIdx);

            TileIndex comingFromIndex = request.Nodes[lastNodeIdx - 1].NodePosition;
            TileIndex goingToIndex = request.Nodes[lastNodeIdx].NodePosition;
            DirectionType movementDirection = TileIndex.FindDirection(comingFromIndex, goingToIndex);
            CityTile goingToTile = BaseSingleton<City>.Instance.TileCollection[goingToIndex.x, goingToIndex.y];

            PathResult.PathSegment lastSegment = result.Segments[request.Nodes.Count - 1];

            // Add Nodes In Between
            lastSegment.Positions.AddRange(AddPositionsInBetweenNodes(request, currentLink,
                goingToTile, movementDirection));

            // Add Last Node
            lastSegment.Positions.Add(GetPosition(request, goingToTile, movementDirection));
        }

        /// <summary>
        /// Fills segment 0 with the waypoints from the far end of the starting link into Nodes[0],
        /// then the curve toward Nodes[1]. If that far end is itself Nodes[1], the vehicle must
        /// turn back along the link it is on, so FlipOnDeadEnd runs instead and segment 0 stays
        /// empty.
        /// </summary>
        private static void BuildPathToStartNode(PathBuilderRequest request, PathResult result)
        {
            PathLink startingLink = request.StartingLink;
            // Picks the starting link's endpoint that is not Nodes[0] by comparing positions, so a
            // link stored in either orientation works.
            PathNode otherNode = startingLink.FirstNode.NodePosition == request.Nodes[0].NodePosition
                ? startingLink.SecondNode
                : startingLink.FirstNode;

            if (otherNode.NodePosition == request.Nodes[1].NodePosition)
            {
                FlipOnDeadEnd(request.Nodes[0].NodePosition, request.Nodes[1].NodePosition,
                    request.VehicleTransform, request.LanePreferences);
                return;
            }

            List<Vector3> nodeInbetweenDestinations = BuildPath(request, startingLink, otherNode,
                request.Nodes[0], request.Nodes[1]);
            result.Segments[0].Positions.AddRange(nodeInbetweenDestinations);
        }

        /// <summary>
        /// Returns the link in links that joins Nodes[index] and Nodes[index-1], matching positions
        /// in either link orientation, or null if there is none; index must be at least 1.
        /// </summary>
        private static PathLink FindCurrentLink(PathBuilderRequest request, List<PathLink> links, int index)
        {
            return links
                .FirstOrDefault(link => (link.FirstNode.NodePosition ==
                                         request.Nodes[index].NodePosition &&
                                         link.SecondNode.NodePosition ==
                                         request.Nodes[index - 1].NodePosition) ||
                                        (link.SecondNode.NodePosition ==
                                         request.Nodes[index].NodePosition &&
                                         link.FirstNode.NodePosition ==
                                         request.Nodes[index - 1].NodePosition));
        }

        /// <summary>
        /// Build route to go from "comingFromNode" to "goingToNode"
        /// avoiding nodes that are dead ends and missing turns
        /// </summary>
        private static List<Vector3> BuildPath(
            PathBuilderRequest request,
            PathLink currentLink,
            PathNode comingFromNode,
            PathNode goingToNode,
            PathNode nextNode)
        {
            List<Vector3> insertionList = new();

            TileIndex comingFromIndex = comingFromNode.NodePosition;
            TileIndex goingToIndex = goingToNode.NodePosition;
            DirectionType movementDirection = TileIndex.FindDirection(comingFromIndex, goingToIndex);
            CityTile goingToTile = BaseSingleton<City>.Instance.TileCollection[goingToIndex.x, goingToIndex.y];

            // Add Nodes In Between
            insertionList.AddRange(AddPositionsInBetweenNodes(request, currentLink,
                goingToTile, movementDirection));

            // The direction of leaving goingToNode selects both the curve shape and the lane
            // offset on that tile.
            DirectionType outgoingDirection = TileIndex.FindDirection(goingToIndex, nextNode.NodePosition);

            // A route that returns to the node it came from is a U-turn at goingToNode, so only
            // the entry point on that tile is added and no curve.
            if (comingFromNode.NodePosition == nextNode.NodePosition)
            {
                insertionList.Add(GetPosition(request, goingToTile, movementDirection));
                return insertionList;
            }

            // Add Curve Positions
            Vector3 goingToBaseWorldPosition = CityUtils.IndexToWorld(goingToIndex, 0, 0, 0f);
            // The offset uses the outgoing direction, so on transition tiles the lane is chosen
            // for the road being entered.
            Vector3 offset = CalculateOffset(goingToTile, outgoingDirection, request.LanePreferences);

            insertionList.AddRange(PathCurveRepository.GetPositions(goingToTile.InfrastructureConnectionType,
                movementDirection, outgoingDirection,
                goingToBaseWorldPosition, offset));

            // Take out closing point for transition because we need to fit the vehicle inbetween the target size lanes
            if (goingToTile.InfrastructureCompositeType.IsTransition())
            {
                insertionList.RemoveAt(insertionList.Count - 1);
            }

            return insertionList;
        }

        /// <summary>
        /// Returns entry positions for the tiles strictly between the link's end nodes, ordered
        /// toward targetTile and trimmed to those still ahead of the vehicle.
        /// </summary>
        private static List<Vector3> AddPositionsInBetweenNodes(PathBuilderRequest request, PathLink currentLink,
            CityTile targetTile, DirectionType currentDirection)
        {
            List<Vector3> addedPositions = new();

            List<CityTile> tiles = PathNetworkUtil.GetCityTiles(currentLink);
            if (targetTile.CityIndex !=
                currentLink.SecondNode.NodePosition) // Flip result from Get City Tiles Link to match order
            {
                tiles.Reverse();
            }

            // The vehicle's grid cell is checked against every link, but it only trims tiles on
            // the link the vehicle actually lies within.
            Point vehPointOut = CityUtils.WorldToGrid(request.CurrentPosition, 1, 1, true);
            CityTile vehicleTile = BaseSingleton<City>.Instance.TileCollection[vehPointOut.x, vehPointOut.y];

            // Vehicle is inbetween nodes, need to check where it is
            tiles.RemoveAt(0);
            // Drops the two end tiles, which are the node tiles themselves; node and curve
            // positions are added by the callers. This expects the list to contain both end tiles.
            tiles.RemoveAt(tiles.Count - 1);

            // Example: remaining tiles [A,B,C,D] with the vehicle on C give removalIndex 2;
            // removing C leaves [A,B,D], and RemoveRange(0,2) leaves [D]. If the vehicle's tile is
            // not in the list, removalIndex stays 0 and nothing is removed.
            if (PathNetworkUtil.IsWithinPathLink(currentLink, vehPointOut))
            {
                int removalIndex = 0;
                for (var i = 0; i < tiles.Count; i++)
                {
                    CityTile tile = tiles[i];

                    if (tile == vehicleTile)
                    {
                        removalIndex = i;
                        break;
                    }
                }

                tiles.Remove(vehicleTile);
                tiles.RemoveRange(0, removalIndex);
            }

            foreach (CityTile tile in tiles)
            {
                addedPositions.Add(GetPosition(request, tile, currentDirection));
            }

            return addedPositions;
        }

        /// <summary>
        /// Gives a tile's entry point for travel in the given direction: PathCurveRepository's
        /// start position for the tile's connection type, shifted by the lane offset.
        /// </summary>
        private static Vector3 GetPosition(PathBuilderRequest request, CityTile tile, DirectionType direction)
        {
            Vector3 gridSpacePosition = CityUtils.IndexToWorld(tile.CityIndex, 0, 0, 0f);
            Vector3 offset = CalculateOffset(tile, direction, request.LanePreferences);
            Vector3 position =
                PathCurveRepository.GetStartPosition(tile.InfrastructureConnectionType, direction,
                    gridSpacePosition, offset);

            return position;
        }

        /// <summary>
        /// Reverses the direction (goingTo toward arrivedAt) and negates the lane offset to get the
        /// point for leaving arrivedAtIndex the other way. The transform is moved there only when
        /// it is closer than TURNAROUND_DISTANCE (10 units).
        /// </summary>
        public static void FlipOnDeadEnd(TileIndex arrivedAtIndex, TileIndex goingToIndex, Transform transform,
            LanePreferences lanePreferences)
        {
            // Flips Vehicle Indicator to go to the next node instead of Going to dead end
            CityTile arrivedAtTile = BaseSingleton<City>.Instance.TileCollection[arrivedAtIndex.x, arrivedAtIndex.y];
            Vector3 arrivedAtBaseWorldPosition = CityUtils.IndexToWorld(arrivedAtIndex, 0, 0, 0f);
            DirectionType movementDirection = TileIndex.FindDirection(goingToIndex, arrivedAtIndex);
            Vector3 offset = CalculateOffset(arrivedAtTile, movementDirection, lanePreferences);
            Vector3 result =
                PathCurveRepository.GetStartPosition(arrivedAtTile.InfrastructureConnectionType, movementDirection,
                    arrivedAtBaseWorldPosition, -offset);
            if (Vector3.Distance(transform.position, result) < TURNAROUND_DISTANCE)
            {
                transform.position = result;
            }
        }

        /// <summary>
        /// Returns the lane offset along Vector3.right for a tile, chosen by its composite type.
        /// Rail gives ≈1.667, and two-lane and bus roads give the first-lane centre ≈0.833. Four-
        /// and six-lane roads follow the vehicle's lane preference, transition tiles also depend on
        /// travel direction, and any other type gives zero.
        /// </summary>
        private static Vector3 CalculateOffset(CityTile tile, DirectionType outgoing,
            LanePreferences lanePreferences)
        {
            switch (tile.InfrastructureCompositeType)
            {
                case InfrastructureCompositeType.Rail:
                    {
                        return Vector3.right * RAIL_OFFSET;
                    }
                case InfrastructureCompositeType.Road2LaneTo4Lane:
                    {
                        return GetOffsetForTransition2To4Lane(tile, outgoing, lanePreferences);
                    }

                case InfrastructureCompositeType.Road4LaneTo6Lane:
                    {
                        return GetOffsetForTransition4To6Lane(tile, outgoing, lanePreferences);
                    }

                // Combined flag values are matched exactly and handled like a 2-to-4 transition; a
                // tile carrying only Road6Lane falls to the later case.
                case InfrastructureCompositeType.Road2Lane | InfrastructureCompositeType.Road6Lane:
                    {
                        return GetOffsetForTransition2To4Lane(tile, outgoing, lanePreferences);
                    }

                case InfrastructureCompositeType.Road6Lane | InfrastructureCompositeType.Road2LaneTo4Lane:
                    {
                        return GetOffsetForTransition2To4Lane(tile, outgoing, lanePreferences);
                    }

                case InfrastructureCompositeType.Road2Lane:
                case InfrastructureCompositeType.RoadBus:
                    {
                        return Vector3.right * HALF_LANE_OFFSET;
                    }

                case InfrastructureCompositeType.Road4Lane:
                    {
                        return GetOffsetFor2Lanes(lanePreferences);
                    }

                case InfrastructureCompositeType.Road6Lane:
                    {
                        return GetOffsetFor3Lanes(lanePreferences);
                    }
                default:
                    {
                        return Vector3.zero;
                    }
            }
        }

        /// <summary>
        /// Left gives the first-lane centre ≈0.833 and Right the second ≈2.5; any other preference
        /// value gives zero.
        /// </summary>
        private static Vector3 GetOffsetFor2Lanes(LanePreferences lanePreferences)
        {
            switch (lanePreferences.TwoLanePreference)
            {
                case TwoLanePreference.Left:
                    {
                        return Vector3.right * HALF_LANE_OFFSET;
                    }
                case TwoLanePreference.Right:
                    {
                        return Vector3.right * (HALF_LANE_OFFSET + LANE_SIZE);
                    }
                default:
                    {
                        return Vector3.zero;
                    }
            }
        }

        /// <summary>
        /// Left ≈0.833, Middle ≈2.5 and Right ≈4.167, which is HALF_LANE_OFFSET plus 0, 1 or 2 lane
        /// widths; any other value gives zero.
        /// </summary>
        private static Vector3 GetOffsetFor3Lanes(LanePreferences lanePreferences)
        {
            switch (lanePreferences.ThreeLanePreference)
            {
                case ThreeLanePreference.Left:
                    {
                        return Vector3.right * HALF_LANE_OFFSET;
                    }
                case ThreeLanePreference.Middle:
                    {
                        return Vector3.right * (HALF_LANE_OFFSET + LANE_SIZE);
                    }
                case ThreeLanePreference.Right:
                    {
                        return Vector3.right * (HALF_LANE_OFFSET + LANE_SIZE * 2f);
                    }
                default:
                    {
                        return Vector3.zero;
                    }
            }
        }

        /// <summary>
        /// When leaving toward the wide side of the merge the vehicle keeps the first-lane offset;
        /// otherwise its two-lane preference applies.
        /// </summary>
        private static Vector3 GetOffsetForTransition2To4Lane(CityTile tile,
            DirectionType outgoing, LanePreferences lanePreferences)
        {
            if (IsTraversingTowardsLargerLane(tile.InfrastructureConnectionType,
                    outgoing))
            {
                return Vector3.right * HALF_LANE_OFFSET;
            }

            return GetOffsetFor2Lanes(lanePreferences);
        }

        /// <summary>
        /// Toward the wide side the two-lane preference is used; otherwise the three-lane
        /// preference is used.
        /// </summary>
        private static Vector3 GetOffsetForTransition4To6Lane(CityTile tile,
            DirectionType outgoing, LanePreferences lanePreferences)
        {
            if (IsTraversingTowardsLargerLane(tile.InfrastructureConnectionType,
                    outgoing))
            {
                return GetOffsetFor2Lanes(lanePreferences);
            }

            return GetOffsetFor3Lanes(lanePreferences);
        }

        /// <summary>
        /// True when the tile's merge type matches the one this direction expects: East and South
        /// pair with SmallToBig merges, and West and North with BigToSmall merges. For any other
        /// direction the expected type stays None.
        /// </summary>
        private static bool IsTraversingTowardsLargerLane(
            InfrastructureConnectionType connectionType,
            DirectionType movementDirection)
        {
            InfrastructureConnectionType laneMerge = InfrastructureConnectionType.None;
            switch (movementDirection)
            {
                case DirectionType.East:
                    laneMerge = InfrastructureConnectionType.SmallToBigLaneMergeWE;
                    break;
                case DirectionType.West:
                    laneMerge = InfrastructureConnectionType.BigToSmallLaneMergeWE;
                    break;
                case DirectionType.South:
                    laneMerge = InfrastructureConnectionType.SmallToBigLaneMergeNS;
                    break;
                case DirectionType.North:
                    laneMerge = InfrastructureConnectionType.BigToSmallLaneMergeNS;
                    break;
            }

            return connectionType == laneMerge;
        }
    }
}
