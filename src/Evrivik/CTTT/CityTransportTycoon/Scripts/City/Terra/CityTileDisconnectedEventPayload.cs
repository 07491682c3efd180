/*
 * Carries a tile together with the composite infrastructure type it had before it was
 * disconnected, in public fields that the constructor sets.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra
{
    public class CityTileDisconnectedEventPayload
    {
        public CityTile cityTile;
        public InfrastructureCompositeType previousCompositeType;

        public CityTileDisconnectedEventPayload(CityTile cityTile, InfrastructureCompositeType previousCompositeType)
        {
            this.cityTile = cityTile;
            this.previousCompositeType = previousCompositeType;
        }
    }
}
