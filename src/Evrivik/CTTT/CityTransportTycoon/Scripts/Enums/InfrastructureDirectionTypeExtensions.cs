/*
 * Extension methods that read InfrastructureConnectionType values. One maps a connection shape to
 * the travel directions it allows. The others sort a shape into a family: corner, dead end,
 * T-intersection, four-way, vertical or horizontal rail crossing, or lane merge. Each method only
 * compares the enum value and keeps no state, so they can be called in any order. None, and any
 * value not handled, allows no direction and belongs to no family except through the explicit
 * tests below.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    /// <summary>
    /// Infrastructure connetion types.
    /// </summary>
    public static class InfrastructureDirectionTypeExtensions
    {
        /// <summary>
        /// Returns true when travelDirection is one of the sides the connection opens onto. For
        /// example, CornerWN with North gives true, and CornerWN with East gives false. A dead end
        /// opens only onto its single named side.
        /// </summary>
        public static bool CanTravelInDirection(this InfrastructureConnectionType infrastructureConnectionType, DirectionType travelDirection)
        {
            switch (infrastructureConnectionType)
            {
                case InfrastructureConnectionType.None:
                    // None breaks out of the switch instead of returning, so it reaches the return
                    // false after the switch and allows no direction.
                    break;
                case InfrastructureConnectionType.DeadendW:
                    return travelDirection == DirectionType.West;
                case InfrastructureConnectionType.DeadendN:
                    return travelDirection == DirectionType.North;
                case InfrastructureConnectionType.DeadendE:
                    return travelDirection == DirectionType.East;
                case InfrastructureConnectionType.DeadendS:
                    return travelDirection == DirectionType.South;
                case InfrastructureConnectionType.StraightWE:
                    return (travelDirection == DirectionType.West || travelDirection == DirectionType.East);
                case InfrastructureConnectionType.StraightNS:
                    return (travelDirection == DirectionType.North || travelDirection == DirectionType.South);
                case InfrastructureConnectionType.CornerSW:
                    return (travelDirection == DirectionType.South || travelDirection == DirectionType.West);
                case InfrastructureConnectionType.CornerWN:
                    return (travelDirection == DirectionType.West || travelDirection == DirectionType.North);
                case InfrastructureConnectionType.CornerNE:
                    return (travelDirection == DirectionType.North || travelDirection == DirectionType.East);
                case InfrastructureConnectionType.CornerES:
                    return (travelDirection == DirectionType.East || travelDirection == DirectionType.South);
                case InfrastructureConnectionType.TIntersectionESW:
                    return (travelDirection == DirectionType.East || travelDirection == DirectionType.South || travelDirection == DirectionType.West);
                case InfrastructureConnectionType.TIntersectionWNE:
                    return (travelDirection == DirectionType.West || travelDirection == DirectionType.North || travelDirection == DirectionType.East);
                case InfrastructureConnectionType.TIntersectionNES:
                    return (travelDirection == DirectionType.North || travelDirection == DirectionType.East || travelDirection == DirectionType.South);
                case InfrastructureConnectionType.TIntersectionSWN:
                    return (travelDirection == DirectionType.South || travelDirection == DirectionType.West || travelDirection == DirectionType.North);
                // The four-way intersection accepts all four directions.
                case InfrastructureConnectionType.FourwayIntersection:
                    return (travelDirection == DirectionType.West || travelDirection == DirectionType.East || travelDirection == DirectionType.South || travelDirection == DirectionType.North);
                // Lane merges act like straights on the same axis, and whether the merge goes
                // small-to-big or big-to-small makes no difference here. SmallToBigLaneMergeWE
                // allows only West and East.
                case InfrastructureConnectionType.SmallToBigLaneMergeWE:
                    return (travelDirection == DirectionType.West || travelDirection == DirectionType.East);
                case InfrastructureConnectionType.BigToSmallLaneMergeWE:
                    return (travelDirection == DirectionType.West || travelDirection == DirectionType.East);
                case InfrastructureConnectionType.SmallToBigLaneMergeNS:
                    return (travelDirection == DirectionType.North || travelDirection == DirectionType.South);
                case InfrastructureConnectionType.BigToSmallLaneMergeNS:
                    return (travelDirection == DirectionType.North || travelDirection == DirectionType.South);
                // Both rail crossings accept every direction, so the WE or NS axis in the name
                // does not limit travel here. The axis is told apart only by
                // IsRailConnectionVertical and IsRailConnectionHorizontal.
                case InfrastructureConnectionType.RailCrossingWE:
                    return (travelDirection == DirectionType.West || travelDirection == DirectionType.East || travelDirection == DirectionType.South || travelDirection == DirectionType.North);
                case InfrastructureConnectionType.RailCrossingNS:
                    return (travelDirection == DirectionType.West || travelDirection == DirectionType.East || travelDirection == DirectionType.South || travelDirection == DirectionType.North);
                // Covers integer values cast to the enum that match no declared member.
                default:
                    return false;
            }

            // Reached only from the None case, because every other case returns inside the switch.
            return false;
        }

        /// <summary>
        /// Tests exactly the same four corner values as IsCorner, so the two methods always give
        /// the same result.
        /// </summary>
        public static bool ContainsAnyCorner(this InfrastructureConnectionType connection)
        {
            return (
                connection == InfrastructureConnectionType.CornerES ||
                connection == InfrastructureConnectionType.CornerNE ||
                connection == InfrastructureConnectionType.CornerSW ||
                connection == InfrastructureConnectionType.CornerWN);
        }

        public static bool IsCorner(this InfrastructureConnectionType connection)
        {
            return (
                connection == InfrastructureConnectionType.CornerES ||
                connection == InfrastructureConnectionType.CornerNE ||
                connection == InfrastructureConnectionType.CornerSW ||
                connection == InfrastructureConnectionType.CornerWN);
        }

        /// <summary>
        /// True only for the four single-sided values. StraightWE, for example, gives false even
        /// though it also opens to the west.
        /// </summary>
        public static bool IsDeadEnd(this InfrastructureConnectionType connection)
        {
            return (
                connection == InfrastructureConnectionType.DeadendE ||
                connection == InfrastructureConnectionType.DeadendN ||
                connection == InfrastructureConnectionType.DeadendS ||
                connection == InfrastructureConnectionType.DeadendW);
        }

        /// <summary>
        /// True for the four three-sided values. FourwayIntersection is not counted here.
        /// </summary>
        public static bool IsTIntersection(this InfrastructureConnectionType connection)
        {
            return (
                connection == InfrastructureConnectionType.TIntersectionESW ||
                connection == InfrastructureConnectionType.TIntersectionNES ||
                connection == InfrastructureConnectionType.TIntersectionSWN ||
                connection == InfrastructureConnectionType.TIntersectionWNE);
        }

        /// <summary>
        /// True only for FourwayIntersection. Rail crossings give false, even though
        /// CanTravelInDirection lets them pass in all four directions.
        /// </summary>
        public static bool Is4WayIntersection(this InfrastructureConnectionType connection)
        {
            return (
                connection == InfrastructureConnectionType.FourwayIntersection);
        }

        /// <summary>
        /// Only the NS rail crossing counts as vertical. RailCrossingWE is the one
        /// IsRailConnectionHorizontal matches.
        /// </summary>
        public static bool IsRailConnectionVertical(this InfrastructureConnectionType connection)
        {
            return (
                connection == InfrastructureConnectionType.RailCrossingNS
                );
        }
                
        public static bool IsRailConnectionHorizontal(this InfrastructureConnectionType connection)
        {
            return (
                connection == InfrastructureConnectionType.RailCrossingWE
                );
        }

        /// <summary>
        /// True for all four merge values, whatever their axis and whatever way the lane count
        /// changes.
        /// </summary>
        public static bool IsLaneMerge(this InfrastructureConnectionType connection)
        {
            return (
                connection == InfrastructureConnectionType.SmallToBigLaneMergeWE ||
                connection == InfrastructureConnectionType.BigToSmallLaneMergeWE ||
                connection == InfrastructureConnectionType.SmallToBigLaneMergeNS ||
                connection == InfrastructureConnectionType.BigToSmallLaneMergeNS
                );
        }
    }
}
