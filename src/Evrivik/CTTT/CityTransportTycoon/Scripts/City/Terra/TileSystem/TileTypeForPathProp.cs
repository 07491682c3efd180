/*
 * Tile type values for path props, with None as the only member.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem
{
    public enum TileTypeForPathProp
    {
        None
    }
}
