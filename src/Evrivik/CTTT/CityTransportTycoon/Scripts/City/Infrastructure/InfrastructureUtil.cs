/*
 * Static helpers for walking and encoding tile infrastructure. FindEndOfLineNeighbour steps in one
 * direction along matching infrastructure until it reaches a tile that is not a plain straight
 * piece, using IsEndOfLine to stop and CanCrossRailCrossing to give up at crossings.
 * ConstructInfrastructurePattern and DeconstructPattern pack and unpack four directional types as
 * one byte each in an int, in west, north, east, south order, and RotatePattern shifts the same
 * four-entry order. GetInfrastructureCompositeTypeFromConnections ORs the composite types of a
 * tile's connections and strips the None, Invalid and Ground flags unless one of them is all that
 * is left.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;
using Evrivik.Core.Debugging;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure
{
    public static class InfrastructureUtil
    {
        public static bool IsEndOfLine(CityTile cityTile)
        {
            // Only a StraightNS or StraightWE tile whose composite type is not a transition
            // continues a line; every other connection type, and any transition, ends it.
            if ((cityTile.InfrastructureConnectionType == InfrastructureConnectionType.StraightNS && 
                    !cityTile.InfrastructureCompositeType.IsTransition()) || 
                (cityTile.InfrastructureConnectionType == InfrastructureConnectionType.StraightWE && 
                    !cityTile.InfrastructureCompositeType.IsTransition()))
            {
                return false;
            }
            return true;
        }

        public static float CalculateDistance(TileIndex firstTile, TileIndex secondTile)
        {
            // Both indices are mapped to world positions with the same arguments, so the result is
            // the straight-line world distance between the two tile positions.
            return Vector3.Distance(
                CityUtils.IndexToWorld(firstTile, 1, 1, 0f),
                CityUtils.IndexToWorld(secondTile, 1, 1, 0f));
        }


        public static CityTile FindEndOfLineNeighbour(CityTile startingCityTile, DirectionType directionType, InfrastructureCompositeType filterCompositeType)
        {
            // A None direction gets the same error and null as a null tile.
            if (startingCityTile == null || directionType == DirectionType.None)
            {
                DebugTools.LogError("Null tile passed to FindEndOfLineNeighbour");
                return null;
            }

            // The first step moves before any check, so the starting tile itself is never
            // returned.
            CityTile nearestCityTile = startingCityTile;
            do
            {
                // get the tile in the next connected direction, and break out of the loop if there's no tile that direction
                nearestCityTile = nearestCityTile.GetNeighbour(directionType);
                // The walk gives up on a missing tile, a tile without infrastructure, or one whose
                // composite type lacks the filter, so any returned tile matches the filter and is
                // an end of line.
                if (nearestCityTile == null || !nearestCityTile.HasInfrastructure ||
                    !nearestCityTile.InfrastructureCompositeType.Contains(filterCompositeType))
                {
                    return null;
                }
                // hack: if the next tile is a rail crossing and we can't drive over it anyway, return null
                if (!CanCrossRailCrossing(directionType, filterCompositeType, nearestCityTile))
                    return null;

                // otherwise, keep looking
            } while (!IsEndOfLine(nearestCityTile));

            return nearestCityTile;
        }

        private static bool CanCrossRailCrossing(DirectionType directionType,
            InfrastructureCompositeType filterCompositeType, CityTile nearestCityTile)
        {
            // Tiles that are not rail crossings never block the walk.
            if (!nearestCityTile.InfrastructureCompositeType.IsRailCrossing())
                return true;

            // Rail may continue only along the crossing's rail axis; for a vertical move over a
            // crossing whose rail runs vertically, rail passes here.
            if (filterCompositeType.Contains(InfrastructureCompositeType.Rail))
            {
                if (directionType.IsVertical() && !nearestCityTile.InfrastructureConnectionType.IsRailConnectionVertical())
                    return false;
                if (directionType.IsHorizontal() && !nearestCityTile.InfrastructureConnectionType.IsRailConnectionHorizontal())
                    return false;
            }

            // Road may pass only across the rail axis, so the same vertical move is blocked for
            // road. A filter containing both Rail and Road fails one of the two checks on any
            // vertical or horizontal move.
            if (filterCompositeType.Contains(InfrastructureCompositeType.Road))
            {
                if (directionType.IsVertical() && nearestCityTile.InfrastructureConnectionType.IsRailConnectionVertical())
                    return false;
                if (directionType.IsHorizontal() && nearestCityTile.InfrastructureConnectionType.IsRailConnectionHorizontal()) 
                    return false;
            }

            return true;
        }

        public static int ConstructInfrastructurePattern(InfrastructureType westInfrastructureType, InfrastructureType northInfrastructureType, InfrastructureType eastInfrastructureType, InfrastructureType southInfrastructureType)
        {
            // West ends in bits 24–31, north in 16–23, east in 8–15, south in 0–7; west 1, north
            // 2, east 3, south 4 give 0x01020304.
            int pattern = (int)westInfrastructureType;
            pattern <<= 8;
            pattern |= (int)northInfrastructureType;
            pattern <<= 8;
            pattern |= (int)eastInfrastructureType;
            pattern <<= 8;
            pattern |= (int)southInfrastructureType;

            return pattern;
        }

        public static List<InfrastructureType> DeconstructPattern(int infrastructurePattern)
        {
            // Reads south first because it sits in the lowest byte; 0x01020304 unpacks back to [1,
            // 2, 3, 4] in west, north, east, south order.
            byte loadByte = 0xff;
            InfrastructureType southType = (InfrastructureType)(infrastructurePattern & loadByte);
            infrastructurePattern >>= 8;
            InfrastructureType eastType = (InfrastructureType)(infrastructurePattern & loadByte);
            infrastructurePattern >>= 8;
            InfrastructureType northType = (InfrastructureType)(infrastructurePattern & loadByte);
            infrastructurePattern >>= 8;
            InfrastructureType westType = (InfrastructureType)(infrastructurePattern & loadByte);

            return new List<InfrastructureType>() { westType, northType, eastType, southType };
        }

        public static List<InfrastructureType> RotatePattern(InfrastructureType westInfrastructureType, InfrastructureType northInfrastructureType, InfrastructureType eastInfrastructureType, InfrastructureType southInfrastructureType, int numberOfRotations)
        {
            var pattern = new List<InfrastructureType>()
                { westInfrastructureType, northInfrastructureType, eastInfrastructureType, southInfrastructureType };

            // The copy keeps the original order while pattern is overwritten.
            var temp = new List<InfrastructureType>(pattern);
            for (int i = 0; i < pattern.Count; i++)
            {
                // Each entry moves numberOfRotations places forward with wrap-around; one rotation
                // turns [W, N, E, S] into [S, W, N, E]. A negative count gives a negative index
                // and throws, so it must be zero or more.
                pattern[(i + numberOfRotations) % pattern.Count] = temp[i];
            }

            return pattern;
        }

        public static InfrastructureCompositeType GetInfrastructureCompositeTypeFromConnections(
            Dictionary<DirectionType, InfrastructureType> infrastructureConnections)
        {
            InfrastructureCompositeType infrastructureCompositeType = InfrastructureCompositeType.None;
            foreach (var entry in infrastructureConnections)
            {
                // ORing collects the flags of every connection into one value.
                infrastructureCompositeType |= entry.Value.ConvertToCompositeType();
            }
            
            // check for no connections
            if (infrastructureCompositeType == InfrastructureCompositeType.None)
                return InfrastructureCompositeType.None;
            
            infrastructureCompositeType &= ~InfrastructureCompositeType.None;

            // check for invalid, ignoring it in the masks from here out
            if (infrastructureCompositeType == InfrastructureCompositeType.Invalid)
                return InfrastructureCompositeType.Invalid;
            infrastructureCompositeType &= ~InfrastructureCompositeType.Invalid;
            
            // check for ground, ignoring it in the masks from here out
            if (infrastructureCompositeType == InfrastructureCompositeType.Ground)
                return InfrastructureCompositeType.Ground;
            infrastructureCompositeType &= ~InfrastructureCompositeType.Ground;

            // leaving just road/rail at this point

            return infrastructureCompositeType;
        }
    }
}
