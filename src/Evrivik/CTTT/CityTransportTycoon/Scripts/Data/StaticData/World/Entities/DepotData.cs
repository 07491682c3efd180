/*
 * Static description of a depot entity read from JSON through TinyJSON. It holds the depot's
 * transport family, infrastructure group, vehicle slots, maximum length, storage and the resource
 * types it can carry, and it saves as DepotSaveData.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities
{
    public class DepotData : EntityData
    {
        private const string DEPOT_ASSET_PATH = "City/Depots/";


        [TinyJSON.Include]
        private ResourceTypeEnum[] resourceType;

        [TinyJSON.Include]
        public TransportFamilyEnum TransportFamily { get; private set; }

        [TinyJSON.Include]
        public InfrastructureGroupEnum InfrastructureGroup { get; private set; }

        [TinyJSON.Include]
        public int VehicleSlots { get; set; }

        [TinyJSON.Include]
        public int MaxLength { get; private set; }

        [TinyJSON.Include]
        public int Storage { get; private set; }

        /// <summary>
        /// Builds a new list from the resourceType array on every read, so edits to the returned
        /// list do not change the stored data.
        /// </summary>
        public List<ResourceTypeEnum> ResourcesItCanCarry { get { return resourceType.ToList(); } }
        public override Type SaveDataType { get { return typeof(DepotSaveData); } }

        public override string GetAssetPath()
        {
            // The asset path is the depot folder followed by the fi value inherited from
            // EntityData.
            return DEPOT_ASSET_PATH + this.fi;
        }
    }
}
