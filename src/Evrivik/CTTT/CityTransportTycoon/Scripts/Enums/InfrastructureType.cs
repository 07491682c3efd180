/*
 * Kinds of tile content: empty and ground states, road widths, bus, tram, rail.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum InfrastructureType
    {
        None,
        Ground,
        Invalid,
        Road2Lane,
        Road4Lane,
        Road6Lane,
        RoadBus,
        RoadTram,
        Rail
    }
}
