/*
 * Holds integer minimum and maximum X and Z limits of a tile area.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra
{
    public struct TileBounds
    {
        public int minX;
        public int minZ;
        public int maxX;
        public int maxZ;
    }
}
