/*
 * Event identifiers for city changes: buildings, built entities, vehicles, sector updates and
 * challenge sector resolution.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum CityEvent
    {
        BuildingPlaced,
        BuildingRemoved,
        EntityBuilt,
        VehicleAdded,
        VehicleRemoved,
        SectorHasChanged,
        ChallengeSectorResolved
    }
}
