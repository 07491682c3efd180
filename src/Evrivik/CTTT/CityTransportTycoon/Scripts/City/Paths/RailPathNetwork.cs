/*
 * Narrows the path network to rail: only tiles whose composite type counts as rail are accepted,
 * and end-of-line searches use the Rail type.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths
{
    public class RailPathNetwork : PathNetwork
    {
        public override bool IsValid(Terra.CityTile tile)
        {
            return tile.InfrastructureCompositeType.IsRail();
        }

        public override Enums.InfrastructureCompositeType RoadCompositeType
        {
            get { return Enums.InfrastructureCompositeType.Rail; }
        }
    }
}
