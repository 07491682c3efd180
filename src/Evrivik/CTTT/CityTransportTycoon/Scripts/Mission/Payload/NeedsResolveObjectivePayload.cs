/*
 * Bundles a depot, a resource type and a count of goods transported into one object with public
 * fields, which the constructor fills from its arguments.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Payload
{
    public class NeedsResolveObjectivePayload
    {
        public Depot depot;
        public ResourceTypeEnum resourceType;
        public int goodsTransported;
        
        
        public NeedsResolveObjectivePayload(Depot depot, ResourceTypeEnum resourceType, int goodsTransported)
        {
            this.depot = depot;
            this.resourceType = resourceType;
            this.goodsTransported = goodsTransported;
        }
    }

}
