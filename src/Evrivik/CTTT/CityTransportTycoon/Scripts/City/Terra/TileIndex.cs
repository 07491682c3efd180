/*
 * Identifies a grid tile by integer x and y. It offers value equality, a direction test between
 * two tiles, and conversions to world position, Point and Vector2Int.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.Types;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra
{
    [Serializable]
    public struct TileIndex : IEquatable<TileIndex>
    {
        public int x;
        public int y;

        /// <summary>
        /// Only straight moves get a direction. For example, (2,5) to (7,5) gives East and (2,5) to
        /// (2,1) gives South. Diagonal or identical indices give None.
        /// </summary>
        public static DirectionType FindDirection(TileIndex start, TileIndex end)
        {
            if (start.y == end.y && start.x != end.x)
            {
                return start.x < end.x ? DirectionType.East : DirectionType.West;
            }
            if (start.x == end.x && start.y != end.y)
            {
                return start.y < end.y ? DirectionType.North : DirectionType.South;
            }
            return DirectionType.None;
        }

        public Vector3 IndexToWorld()
        {
            return CityUtils.IndexToWorld(this);
        }

        public bool Equals(TileIndex other) => x == other.x && y == other.y;

        public override bool Equals(object obj) => obj is TileIndex other && Equals(other);

        /// <summary>
        /// x is shifted 16 bits before the XOR, so (1,0) hashes to 65536 and (0,1) to 1. Equal
        /// indices always share a hash.
        /// </summary>
        public override int GetHashCode() => (x << 16) ^ y;

        public override string ToString() => $"({x}, {y})";

        public static bool operator ==(TileIndex a, TileIndex b) => a.Equals(b);

        public static bool operator !=(TileIndex a, TileIndex b) => !a.Equals(b);

        public static explicit operator Point(TileIndex index) => new Point(index.x, index.y);

        public static implicit operator Vector2Int(TileIndex index) => new Vector2Int(index.x, index.y);
    }
}
