/*
 * Helpers for the four compass directions, returning None for any other value. Reverse maps each
 * direction to its opposite and Rotate90 turns it clockwise, so four Rotate90 calls return the
 * start.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums {
    public static class DirectionTypeExtensions {
        public static DirectionType Reverse(this DirectionType direction) {
            switch(direction) {
                case DirectionType.West: return DirectionType.East;
                case DirectionType.South: return DirectionType.North;
                case DirectionType.East: return DirectionType.West;
                case DirectionType.North: return DirectionType.South;
                default: return DirectionType.None;
            }
        }

        public static bool IsVertical(this DirectionType direction) {
            return direction == DirectionType.North
                || direction == DirectionType.South;
        }

        public static bool IsHorizontal(this DirectionType direction) {
            return direction == DirectionType.West
                || direction == DirectionType.East;
        }

        public static bool IsOpposite(this DirectionType me, DirectionType other) {
            // The None check matters because Reverse maps any unlisted value to None, so without
            // it None.IsOpposite(None) would be true.
            return other != DirectionType.None
                && other == me.Reverse();
        }

        /// <summary>
        /// Example: North becomes East, and two turns from North give South, the same result as
        /// Reverse.
        /// </summary>
        public static DirectionType Rotate90(this DirectionType direction) {
            switch(direction) {
                case DirectionType.North: return DirectionType.East;
                case DirectionType.East: return DirectionType.South;
                case DirectionType.South: return DirectionType.West;
                case DirectionType.West: return DirectionType.North;
                default: return DirectionType.None;
            }
        }
    }
}
