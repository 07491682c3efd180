/*
 * Static definition of a building that produces or consumes resources. JSON supplies a list of
 * resource types and two signed amounts. On the first request these are split into a produced
 * dictionary and a consumed dictionary, which are cached in the instance and returned by the two
 * getters.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using System;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities
{
    public class RCITBuildingData : EntityData
    {
        private const string RCIT_BUILDING_ASSET_PATH = "City/RCITBuildings/";
        private const string RCIT_BUILDING_DEFAULT_PREFAB = "RCITBuilding";

        [TinyJSON.Include]
        protected string prefab;

        [TinyJSON.Include]
        private ResourceTypeEnum[] needsType;

        [TinyJSON.Include]
        private int primaryNeedsTypeValue;

        [TinyJSON.Include]
        private int secondaryNeedsTypeValue;

        private Dictionary<ResourceTypeEnum, int> producedGoods;
        private Dictionary<ResourceTypeEnum, int> consumedGoods;

        [TinyJSON.Include]
        public BuildingTypeEnum BuildingType { get; private set; }

        public override Type SaveDataType { get { return typeof(RCITBuildingSaveData); } }

        public override string GetAssetPath()
        {
            // Unlike the other entity types, the path comes from the prefab field rather than fi.
            return RCIT_BUILDING_ASSET_PATH + this.prefab;
        }

        /// <summary>
        /// Returns a dictionary with ALL produced item with the quantity
        /// </summary>
        public Dictionary<ResourceTypeEnum, int> GetProducedGoods()
        {
            // Lazy build: the first call to either getter fills both dictionaries at once, and
            // later calls return the cached ones.
            if (this.producedGoods == null)
            {
                InitGoods();
            }
            return this.producedGoods;
        }

        /// <summary>
        /// Returns a dictionary with ALL consumed item with the quantity
        /// </summary>
        public Dictionary<ResourceTypeEnum, int> GetConsumedGoods()
        {
            if (this.consumedGoods == null)
            {
                InitGoods();
            }
            
            return this.consumedGoods;
        }

        /// <summary>
        /// Calling this again replaces both dictionaries, so references taken earlier keep their
        /// old contents.
        /// </summary>
        public void InitGoods()
        {
            this.producedGoods = new Dictionary<ResourceTypeEnum, int>();
            this.consumedGoods = new Dictionary<ResourceTypeEnum, int>();

            for (int i = 0, length = this.needsType.Length; i < length; i++)
            {
                // Only the first resource type gets the primary amount; every later one shares the
                // secondary amount.
                int primarysAmount = i == 0 ? this.primaryNeedsTypeValue : this.secondaryNeedsTypeValue;

                // The sign picks the side. With needsType [A, B, C], primary 5 and secondary -2,
                // the result is produced {A: 5} and consumed {B: 2, C: 2}. A zero amount adds
                // nothing.
                if (primarysAmount > 0)
                {
                    this.producedGoods[this.needsType[i]] = primarysAmount;
                }
                else if (primarysAmount < 0)
                {
                    // Consumed amounts are stored as positive numbers, and a repeated resource
                    // type overwrites its earlier entry.
                    this.consumedGoods[this.needsType[i]] = -primarysAmount;
                }
             }
        }
    }
}
