/*
 * Static stats for one kind of infrastructure: composite type, group, price and path length. These
 * are read from JSON into private fields and exposed through getter methods. It also carries the
 * unlock fields that let it act as ILockableContent, keyed by uid.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.ContentAvailabilityManager;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure
{
    [System.Serializable]
    public class InfrastructureStatsData : BaseData, ILockableContent
    {
        [TinyJSON.Include]
        private InfrastructureCompositeType infrastructureType;
        [TinyJSON.Include]
        private InfrastructureGroupEnum infrastructureGroup;
        [TinyJSON.Include]
        private float price;
        [TinyJSON.Include]
        private int pathLength;

        /// <summary>
        /// Public setters keep both unlock fields writable after loading, unlike the private stats
        /// fields.
        /// </summary>
        [TinyJSON.Include]
        public int contentUnlockCondition { get; set; }

        /// <summary>
        /// Determines if the user has the right level to open buildings.
        /// </summary>
        [TinyJSON.Include]
        public int unlockValue { get; set; }

        /// <summary>
        /// As with entities, the lockable id is the uid converted to a string.
        /// </summary>
        [TinyJSON.Exclude]
        string ILockableContent.Id { get { return this.uid.ToString(); } }

        public InfrastructureCompositeType GetInfrastructureType()
        {
            return infrastructureType;
        }

        public InfrastructureGroupEnum GetInfrastructureGroup()
        {
            return infrastructureGroup;
        }

        /// <summary>
        /// The price is a float here, while the vehicle data in this code uses an int DefaultPrice.
        /// </summary>
        public float GetPrice()
        {
            return price;
        }

        public int GetPathLength()
        {
            return pathLength;
        }
    }
}
