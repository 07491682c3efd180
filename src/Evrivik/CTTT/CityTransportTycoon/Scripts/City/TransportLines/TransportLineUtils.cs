/*
 * Turns a set of route tiles into polylines for drawing, and answers shape questions about that
 * set. GetListOfLinesToDraw sorts tiles into endpoints (dead ends and junctions) and corners using
 * CalculateRouteConnections. It then walks from each endpoint, bending at corners, and afterwards
 * traces closed loops that are made only of corners and straight tiles. Every walk consumes tiles
 * from a shared remaining set, so no stretch is drawn twice. GetConnectedTiles flood-fills outward
 * from a depot's border, and UpdateTransportLineConnectionStatus uses that result to flag line
 * segments.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.Debugging;
using Evrivik.Core.Singleton;
using Evrivik.Core.Types;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public static class TransportLineUtils
    {
        public static Queue<Vector3[]> GetListOfLinesToDraw(Depot depot)
        {
            return GetListOfLinesToDraw(depot.GetAllRouteTiles());
        }

        /// <summary>
        /// Returns one Vector3 array per polyline. Points are added only at the start tile, at
        /// corners and at the stop tile, so a straight run of any length becomes two points.
        /// Corners and endpoints are classified once against the full set, while
        /// remainingRouteTiles shrinks as tiles are walked.
        /// </summary>
        public static Queue<Vector3[]> GetListOfLinesToDraw(HashSet<CityTile> transportLineRouteTiles)
        {
            Queue<Vector3[]> transportLineToDrawQueue = new Queue<Vector3[]>();

            HashSet<CityTile> listOfCorners = new HashSet<CityTile>(transportLineRouteTiles);
            listOfCorners.RemoveWhere(cityTile => !IsACorner(transportLineRouteTiles, cityTile));

            // Endpoints have one connection or three or more; every open polyline starts and stops
            // at one of them.
            HashSet<CityTile> listOfEndPoints = new HashSet<CityTile>(transportLineRouteTiles);
            listOfEndPoints.RemoveWhere(cityTile => !IsEndPointOfLineRenderer(transportLineRouteTiles, cityTile));

            HashSet<CityTile> remainingRouteTiles = new HashSet<CityTile>(transportLineRouteTiles);

            List<CityTile> endPointList = new List<CityTile>(listOfEndPoints);
            List<CityTile> cornerList = new List<CityTile>(listOfCorners);

            while (endPointList.Count > 0)
            {
                // The endpoint leaves the remaining set before its directions are read, so only
                // branches toward unwalked tiles are returned. A junction already reached by
                // earlier walks yields just its untraced branches.
                CityTile beginEndPoint = endPointList[0];
                endPointList.Remove(beginEndPoint);
                remainingRouteTiles.Remove(beginEndPoint);

                List<Vector3> lineToDraw = new List<Vector3>();
                // One array is queued per direction; a junction with three untraced branches gives
                // three arrays, each starting at this tile.
                List<DirectionType> travelDirections = GetTravelDirections(remainingRouteTiles, beginEndPoint);
                while (travelDirections.Count > 0)
                {
                    lineToDraw.Add(GetVectorPosition(beginEndPoint));
                    DirectionType currentDirection = travelDirections[0];
                    travelDirections.RemoveAt(0);

                    CityTile nextTile = beginEndPoint.GetNeighbour(currentDirection);
                    while (nextTile != null)
                    {
                        // Arriving back at the start means the branch looped round. The point
                        // closes the loop, and the reverse of the current heading (the loop's
                        // other exit from the start) is dropped so the loop isn't traced again the
                        // other way.
                        if (nextTile == beginEndPoint)
                        {
                            lineToDraw.Add(GetVectorPosition(nextTile));
                            travelDirections.Remove(currentDirection.Reverse());
                            break;
                        }

                        // Another endpoint ends this polyline. That endpoint stays listed and in
                        // the remaining set while it still has untraced directions, so it later
                        // starts its own walks; once none are left it is dropped from both.
                        if (endPointList.Contains(nextTile))
                        {
                            int oppositeDirectionCount = GetTravelDirections(remainingRouteTiles, nextTile).Count;
                            if (oppositeDirectionCount == 0)
                            {
                                endPointList.Remove(nextTile);
                                remainingRouteTiles.Remove(nextTile);
                            }

                            lineToDraw.Add(GetVectorPosition(nextTile));
                            nextTile = null;
                            continue;
                        }

                        // TravelLine consumes nextTile and steps it forward; it nulls nextTile on
                        // error, which ends this walk.
                        TravelLine(remainingRouteTiles, cornerList, lineToDraw, ref currentDirection, ref nextTile);
                    }

                    transportLineToDrawQueue.Enqueue(lineToDraw.ToArray());
                    lineToDraw.Clear();
                }
            }

            // Corners still listed after the endpoint pass lie on closed loops without endpoints.
            // Each loop is walked from one corner until it returns there, and the first point is
            // repeated to close the shape.
            while (cornerList.Count > 0)
            {
                CityTile beginCornerTile = cornerList[0];
                cornerList.Remove(beginCornerTile);
                remainingRouteTiles.Remove(beginCornerTile);
                List<Vector3> lineToDraw = new List<Vector3>();

                lineToDraw.Add(GetVectorPosition(beginCornerTile));

                List<DirectionType> travelDirections = GetTravelDirections(remainingRouteTiles, beginCornerTile);
                // With no untraced direction, a single-point array is still queued.
                if (travelDirections.Count > 0)
                {
                    DirectionType currentDirection = travelDirections[0];
                    CityTile nextTile = beginCornerTile.GetNeighbour(currentDirection);

                    while (nextTile != null)
                    {
                        if (nextTile == beginCornerTile)
                        {
                            lineToDraw.Add(GetVectorPosition(nextTile));
                            break;
                        }

                        TravelLine(remainingRouteTiles, cornerList, lineToDraw, ref currentDirection, ref nextTile);
                    }
                }

                transportLineToDrawQueue.Enqueue(lineToDraw.ToArray());
                lineToDraw.Clear();
            }

            return transportLineToDrawQueue;
        }

        /// <summary>
        /// Advances one tile. The tile must still be unwalked and is then removed from the set. At
        /// a corner, its point is added and the heading turns to its one remaining connection; the
        /// tile walked in from is already removed, so it isn't counted. Zero or several remaining
        /// connections log an error and end the walk.
        /// </summary>
        private static void TravelLine(HashSet<CityTile> remainingRouteTiles, List<CityTile> listOfCorners,
            List<Vector3> lineToDraw, ref DirectionType nextDirection, ref CityTile nextTile)
        {
            if (!remainingRouteTiles.Contains(nextTile))
            {
                DebugTools.LogError("[GetListOfLinesToDraw] tile travelling got outside the road!");
                nextTile = null;
                return;
            }

            remainingRouteTiles.Remove(nextTile);
            if (listOfCorners.Contains(nextTile))
            {
                listOfCorners.Remove(nextTile);
                lineToDraw.Add(GetVectorPosition(nextTile));
                List<DirectionType> routeDirectionsFromCurrentCorner =
                    CalculateRouteConnections(remainingRouteTiles, nextTile);

                if (routeDirectionsFromCurrentCorner.Count == 1)
                {
                    nextDirection = routeDirectionsFromCurrentCorner[0];
                }
                else
                {
                    DebugTools.LogError(
                        "[GetListOfLinesToDraw] tile travelling got into a corner with more than one path!");
                    nextTile = null;
                    return;
                }
            }

            // Straight tiles keep the heading; a null neighbour at the grid edge ends the caller's
            // loop.
            nextTile = nextTile.GetNeighbour(nextDirection);
        }

        /// <summary>
        /// Walks in one direction and returns the first tile that IsEndOfLine accepts and whose
        /// type is a corner; the start itself is never tested. Returns null for a null start, the
        /// Capital direction, a start outside the set, or a walk leaving the grid.
        /// </summary>
        public static CityTile FindNextCorner(HashSet<CityTile> transportLineRouteTiles, CityTile startingCityTile,
            DirectionType directionType)
        {
            if (startingCityTile == null ||
                directionType == DirectionType.Capital ||
                !transportLineRouteTiles.Contains(startingCityTile))
            {
                return null;
            }

            CityTile endOfLineNeighbour = startingCityTile;
            bool findingCorner = true;
            while (findingCorner)
            {
                endOfLineNeighbour = endOfLineNeighbour.GetNeighbour(directionType);
                if (endOfLineNeighbour == null)
                {
                    return null;
                }

                if (IsEndOfLine(transportLineRouteTiles, endOfLineNeighbour) &&
                    endOfLineNeighbour.InfrastructureConnectionType.IsCorner())
                {
                    findingCorner = false;
                }
            }

            return endOfLineNeighbour;
        }

        /// <summary>
        /// Takes at least one step, so the start tile is never returned even when it is itself a
        /// line end.
        /// </summary>
        public static CityTile FindEndOfLineNeighbour(HashSet<CityTile> transportLineRouteTiles,
            CityTile startingCityTile, DirectionType directionType)
        {
            if (startingCityTile == null ||
                directionType == DirectionType.Capital ||
                !transportLineRouteTiles.Contains(startingCityTile))
            {
                return null;
            }

            CityTile endOfLineNeighbour = startingCityTile;
            do
            {
                endOfLineNeighbour = endOfLineNeighbour.GetNeighbour(directionType);
            } while (!IsEndOfLine(transportLineRouteTiles, endOfLineNeighbour));

            return endOfLineNeighbour;
        }

        /// <summary>
        /// A straight tile is a line end when exactly one of its two in-line neighbours is in the
        /// set. Both present, or neither, returns false. Any other connection type returns true.
        /// </summary>
        public static bool IsEndOfLine(HashSet<CityTile> transportLineRouteTiles, CityTile cityTile)
        {
            if (cityTile.InfrastructureConnectionType == InfrastructureConnectionType.StraightNS)
            {
                bool hasRouteNeighbourNorth =
                    transportLineRouteTiles.Contains(cityTile.GetNeighbour(DirectionType.North));
                bool hasRouteNeighbourSouth =
                    transportLineRouteTiles.Contains(cityTile.GetNeighbour(DirectionType.South));

                return hasRouteNeighbourNorth ^ hasRouteNeighbourSouth;
            }

            if (cityTile.InfrastructureConnectionType == InfrastructureConnectionType.StraightWE)
            {
                bool hasRouteNeighbourWest =
                    transportLineRouteTiles.Contains(cityTile.GetNeighbour(DirectionType.West));
                bool hasRouteNeighbourEast =
                    transportLineRouteTiles.Contains(cityTile.GetNeighbour(DirectionType.East));

                return hasRouteNeighbourWest ^ hasRouteNeighbourEast;
            }

            return true;
        }

        /// <summary>
        /// Lists directions, in enum declaration order and skipping Capital, whose neighbour is in
        /// the set and which the tile's own connection type allows. A route neighbour the tile
        /// doesn't face is not counted.
        /// </summary>
        public static List<DirectionType> CalculateRouteConnections(HashSet<CityTile> transportLineRouteTiles,
            CityTile tile)
        {
            List<DirectionType> routeDirectionsAvailable = new List<DirectionType>();

            foreach (DirectionType direction in System.Enum.GetValues(typeof(DirectionType)))
            {
                if (direction == DirectionType.Capital)
                {
                    continue;
                }

                if (transportLineRouteTiles.Contains(tile.GetNeighbour(direction)) &&
                    tile.InfrastructureConnectionType.CanTravelInDirection(direction))
                {
                    routeDirectionsAvailable.Add(direction);
                }
            }

            return routeDirectionsAvailable;
        }

        /// <summary>
        /// Same test as CalculateRouteConnections; run against the shrinking remaining set, it
        /// yields only directions toward unwalked tiles.
        /// </summary>
        public static List<DirectionType> GetTravelDirections(HashSet<CityTile> transportLineRouteTiles, CityTile tile)
        {
            List<DirectionType> routeDirectionsAvailable = new List<DirectionType>();

            foreach (DirectionType direction in System.Enum.GetValues(typeof(DirectionType)))
            {
                if (direction == DirectionType.Capital)
                {
                    continue;
                }

                if (transportLineRouteTiles.Contains(tile.GetNeighbour(direction)) &&
                    tile.InfrastructureConnectionType.CanTravelInDirection(direction))
                {
                    routeDirectionsAvailable.Add(direction);
                }
            }

            return routeDirectionsAvailable;
        }


        /// <summary>
        /// North with East counts as a corner; North with South is a straight piece and doesn't.
        /// </summary>
        public static bool IsACorner(HashSet<CityTile> transportLineRouteTiles, CityTile cityTile)
        {
            List<DirectionType> routeDirectionsAvailable = CalculateRouteConnections(transportLineRouteTiles, cityTile);
            return routeDirectionsAvailable.Count == 2 &&
                   !routeDirectionsAvailable[0].IsOpposite(routeDirectionsAvailable[1]);
        }

        /// <summary>
        /// Zero or two connections return false, so straight tiles and corners are walked through
        /// rather than started from.
        /// </summary>
        public static bool IsEndPointOfLineRenderer(HashSet<CityTile> transportLineRouteTiles, CityTile cityTile)
        {
            List<DirectionType> routeDirectionsAvailable = CalculateRouteConnections(transportLineRouteTiles, cityTile);
            if (routeDirectionsAvailable.Count == 1 || routeDirectionsAvailable.Count >= 3)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a segment's two end tiles are checked against the connected set; either one is
        /// enough.
        /// </summary>
        public static void UpdateTransportLineConnectionStatus(TransportLine transportLine,
            HashSet<CityTile> allConnectedCityTiles)
        {
            foreach (TransportLineSegment segment in transportLine.Segments)
            {
                CityTile startTile = City.Instance.TileCollection[segment.StartIndex.x, segment.StartIndex.y];
                CityTile endTile = City.Instance.TileCollection[segment.EndIndex.x, segment.EndIndex.y];
                segment.IsConnectedToDepot =
                    allConnectedCityTiles.Contains(startTile) || allConnectedCityTiles.Contains(endTile);
            }
        }

        /// <summary>
        /// Seeds are the route tiles bordering the depot footprint. Each queued tile then spreads
        /// to the neighbours it is connected to, and they join the result only if they are route
        /// tiles. validatedNeighbours records every tile seen, so nothing is queued twice.
        /// </summary>
        public static HashSet<CityTile> GetConnectedTiles(Depot depot, HashSet<CityTile> depotRouteTiles)
        {
            HashSet<CityTile> allConnectedCityTiles = new HashSet<CityTile>();

            List<CityTile> depotNeighbours = City.Instance.TileCollection.GetTileNeighbours(depot.GridPos,
                new Point(depot.Width, depot.Length),
                false);

            HashSet<CityTile> validatedNeighbours = new HashSet<CityTile>();
            // Iterating backwards lets non-route neighbours be removed without shifting indices
            // still to visit.
            for (int i = depotNeighbours.Count - 1; i >= 0; i--)
            {
                CityTile currentNeighbour = depotNeighbours[i];
                if (depotRouteTiles.Contains(currentNeighbour))
                {
                    allConnectedCityTiles.Add(currentNeighbour);
                    validatedNeighbours.Add(currentNeighbour);
                }
                else
                {
                    depotNeighbours.Remove(currentNeighbour);
                }
            }

            while (depotNeighbours.Count > 0)
            {
                CityTile currentNeighbour = depotNeighbours[0];
                CityTile currentRouteTile = null;
                foreach (DirectionType direction in System.Enum.GetValues(typeof(DirectionType)))
                {
                    if (direction == DirectionType.Capital)
                    {
                        continue;
                    }

                    currentRouteTile = currentNeighbour.GetNeighbour(direction);
                    if (currentRouteTile == null)
                    {
                        continue;
                    }

                    // Non-route tiles reached here are marked as seen but never queued, so the
                    // fill stops at them.
                    if (currentNeighbour.IsConnectedInDirection(direction))
                    {
                        if (depotRouteTiles.Contains(currentRouteTile))
                        {
                            allConnectedCityTiles.Add(currentRouteTile);
                            if (!validatedNeighbours.Contains(currentRouteTile))
                            {
                                depotNeighbours.Add(currentRouteTile);
                            }
                        }

                        validatedNeighbours.Add(currentRouteTile);
                    }
                }

                // The processed tile is at index 0, so this pops the front of the queue.
                depotNeighbours.Remove(currentNeighbour);
            }

            return allConnectedCityTiles;
        }

        /// <summary>
        /// World point for a 1x1 footprint at the configured line height.
        /// </summary>
        public static Vector3 GetVectorPosition(CityTile cityTile)
        {
            return CityUtils.IndexToWorld(cityTile.CityIndex, 1, 1, CityManager.CitySettings.TransportLinesHeight);
        }
    }
}
