/*
 * Bit flags for depot notices, one bit each, so several can be set at once; NoNotification equals
 * None, which is zero.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums {
    [System.Flags]
    public enum DepotNotification {
        None = 0,
        NoNotification = None,
        NoRoads = 1,
        NoRails = 2,
        NoTransportLineDrawn = 4,
        NoVehiclesAssigned = 8,
        NoResourcesCarried = 16,
        StorageFull = 32,
        CoinsAvailable = 64
    }
}
