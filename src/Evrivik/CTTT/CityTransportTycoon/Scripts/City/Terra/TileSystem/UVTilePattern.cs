using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem
{
    /// <summary>
    /// Which tile texture a tile shows and how it is turned.
    /// </summary>
    public struct UVTilePattern
    {
        /// <summary>
        /// Shown where no pattern matches the tile's infrastructure.
        /// </summary>
        public static readonly UVTilePattern JOKER = new UVTilePattern(TileInfrastructureId.Grass, RotationAngle.Rotated_0);

        public TileInfrastructureId infrastructureId;
        public RotationAngle orientation;

        public UVTilePattern(TileInfrastructureId infrastructureId, RotationAngle orientation)
        {
            this.infrastructureId = infrastructureId;
            this.orientation = orientation;
        }
    }
}
