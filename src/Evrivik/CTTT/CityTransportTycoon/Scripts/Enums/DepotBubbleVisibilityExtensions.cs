/*
 * Contains is true when every flag bit set in b is also set in a.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums {
    public static class DepotBubbleVisibilityExtensions {
        public static bool Contains(this DepotNotification a, DepotNotification b) {
            return (a & b) == b;
        }
    }
}
