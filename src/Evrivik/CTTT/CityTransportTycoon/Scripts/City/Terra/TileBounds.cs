namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra
{
    /// <summary>
    /// The world-space edges of a tile on the ground plane.
    /// </summary>
    public struct TileBounds
    {
        public int minX;
        public int minZ;
        public int maxX;
        public int maxZ;
    }
}
