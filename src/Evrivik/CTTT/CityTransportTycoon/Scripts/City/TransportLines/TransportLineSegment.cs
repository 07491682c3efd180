/*
 * Describes one straight stretch of a transport line by the grid indexes of its two end tiles, and
 * TinyJSON saves it through the [Include] members. Equality and hashing ignore direction, so a
 * segment and its reverse count as the same in sets and dictionaries. GetCityTiles walks the city
 * grid from start to end along one axis to list the tiles covered. Intersects tests two segments
 * by line-intersection maths, and parallel pairs fall back to an overlap check on their shared row
 * or column.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using TinyJSON;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    [Serializable]
    public class TransportLineSegment
    {
        /// <summary>
        /// [Include] makes TinyJSON write and read these private fields.
        /// </summary>
        [Include] private TileIndex endIndex;
        [Include] private TileIndex startIndex;

        /// <summary>
        /// An empty constructor lets the serializer create an instance and fill the included
        /// members afterwards.
        /// </summary>
        public TransportLineSegment()
        {
        }

        public TransportLineSegment(CityTile startTile, CityTile endTile, bool isConnectedToDepot = false)
        {
            startIndex = startTile.CityIndex;
            endIndex = endTile.CityIndex;
            IsConnectedToDepot = isConnectedToDepot;
        }

        [Include]
        public bool IsConnectedToDepot { get; set; }

        public TileIndex StartIndex
        {
            get => startIndex;
            set => startIndex = value;
        }

        public TileIndex EndIndex
        {
            get => endIndex;
            set => endIndex = value;
        }

        /// <summary>
        /// Matching endpoints in either order count as equal. For example, (1,2)→(1,5) equals
        /// (1,5)→(1,2).
        /// </summary>
        public bool Equals(TransportLineSegment transportLine)
        {
            return startIndex == transportLine.startIndex && endIndex == transportLine.endIndex ||
                   startIndex == transportLine.endIndex && endIndex == transportLine.startIndex;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) return false;

            TransportLineSegment other = (TransportLineSegment) obj;
            return Equals(other);
        }

        /// <summary>
        /// Min and max place the two end hashes in a fixed order, so reversed segments, which
        /// Equals treats as equal, also hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int startHash = startIndex.GetHashCode();
            int endHash = endIndex.GetHashCode();
            int hash = 17;
            hash = hash * 31 + Math.Min(startHash, endHash);
            hash = hash * 31 + Math.Max(startHash, endHash);
            return hash;
        }

        public List<CityTile> GetCityTiles()
        {
            List<CityTile> tilesToReturn = new List<CityTile>();

            // The walk direction comes from the y difference first and only uses x when y is
            // unchanged, so only segments along a single axis can be walked.
            DirectionType direction = DirectionType.None;

            // Determine the direction based on the start and end points
            if (EndIndex.y > StartIndex.y)
                direction = DirectionType.North;
            else if (EndIndex.y < StartIndex.y)
                direction = DirectionType.South;
            else if (EndIndex.x > StartIndex.x)
                direction = DirectionType.East;
            else if (EndIndex.x < StartIndex.x) direction = DirectionType.West;

            CityTile currentTile = City.Instance.TileCollection[StartIndex.x, StartIndex.y];
            CityTile finalTile = City.Instance.TileCollection[EndIndex.x, EndIndex.y];

            do
            {
                if (!tilesToReturn.Contains(currentTile))
                    tilesToReturn.Add(currentTile);

                // Each step moves one neighbour in the fixed direction. The loop stops by
                // reference comparison against the end tile. For example, (2,3)→(2,6) walks north
                // and returns (2,3), (2,4), (2,5), (2,6).
                currentTile = currentTile.GetNeighbour(direction);
            } while ((object) currentTile != finalTile);

            // The loop exits before it adds the end tile, so the end tile is appended here.
            if (!tilesToReturn.Contains(finalTile))
                tilesToReturn.Add(finalTile);

            return tilesToReturn;
        }

        public bool Intersects(TransportLineSegment otherSegment)
        {
            Vector2 pointA = new Vector2(StartIndex.x, StartIndex.y);
            Vector2 pointB = new Vector2(EndIndex.x, EndIndex.y);
            Vector2 pointC = new Vector2(otherSegment.StartIndex.x, otherSegment.StartIndex.y);
            Vector2 pointD = new Vector2(otherSegment.EndIndex.x, otherSegment.EndIndex.y);

            // The cross product of the two direction vectors. A value near zero means the segments
            // are parallel.
            float denominator = (pointD.y - pointC.y) * (pointB.x - pointA.x) -
                                (pointD.x - pointC.x) * (pointB.y - pointA.y);

            if (Math.Abs(denominator) > 0.001f)
            {
                // ua and ub are the fractions along this and the other segment where the two lines
                // cross. For example, A(0,0)→B(4,0) against C(2,-1)→D(2,3) gives a denominator of
                // 16, ua = 0.5 and ub = 0.25, both within [0,1], so the segments intersect.
                float ua = ((pointD.x - pointC.x) * (pointA.y - pointC.y) -
                            (pointD.y - pointC.y) * (pointA.x - pointC.x)) / denominator;
                float ub = ((pointB.x - pointA.x) * (pointA.y - pointC.y) -
                            (pointB.y - pointA.y) * (pointA.x - pointC.x)) / denominator;

                if (ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1)
                    return true;
            }
            else
            {
                // For parallel segments, only the other segment's start is compared to decide
                // whether both lie on the same row.
                if (startIndex.y == endIndex.y) // Horizontal case
                {
                    if (startIndex.y != otherSegment.StartIndex.y)
                        return false;

                    float min1 = Mathf.Min(startIndex.x, endIndex.x);
                    float max1 = Mathf.Max(startIndex.x, endIndex.x);
                    float min2 = Mathf.Min(otherSegment.startIndex.x, otherSegment.endIndex.x);
                    float max2 = Mathf.Max(otherSegment.startIndex.x, otherSegment.endIndex.x);

                    // The segments overlap when the other one covers this one's minimum or starts
                    // within its range. For example, [1,4] against [3,7] overlaps, while [1,4]
                    // against [5,7] does not.
                    if (min2 <= min1 && max2 >= min1) return true;
                    if (min2 >= min1 && min2 <= max1) return true;
                    if (min2 == min1 && max2 == max1) return true;
                }
                else // Vertical case
                {
                    // Same overlap test as the horizontal case, but on the shared column using y.
                    if (startIndex.x != otherSegment.StartIndex.x)
                        return false;

                    float min1 = Mathf.Min(startIndex.y, endIndex.y);
                    float max1 = Mathf.Max(startIndex.y, endIndex.y);
                    float min2 = Mathf.Min(otherSegment.startIndex.y, otherSegment.endIndex.y);
                    float max2 = Mathf.Max(otherSegment.startIndex.y, otherSegment.endIndex.y);

                    if (min2 <= min1 && max2 >= min1) return true;
                    if (min2 >= min1 && min2 <= max1) return true;
                    if (min2 == min1 && max2 == max1) return true;
                }
            }

            // Crossings outside either segment and parallel pairs that don't overlap end up here.
            return false;
        }
    }
}
