/*
 * Narrows the path network to road: only tiles whose composite type counts as road are accepted,
 * and end-of-line searches use the Road type.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths
{
    public class RoadPathNetwork : PathNetwork
    {
        public override bool IsValid(Terra.CityTile tile)
        {
            return tile.InfrastructureCompositeType.IsRoad();
        }

        public override Enums.InfrastructureCompositeType RoadCompositeType
        {
            get { return Enums.InfrastructureCompositeType.Road; }
        }
    }
}
