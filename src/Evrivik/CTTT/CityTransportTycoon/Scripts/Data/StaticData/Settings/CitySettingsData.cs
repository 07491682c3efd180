/*
 * Holds city-wide tuning read through TinyJSON: grid and height sizes, scoring weights, coin
 * generation timing, vehicle spawning, sector counts, ticket price scenario factors and hold
 * gestures. The constructor sets defaults that stand until deserialization or code overwrites
 * them.
 */
using Evrivik.Core.Database;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using TinyJSON;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings
{
    public class CitySettingsData : IDatabaseData
    {
        /// <summary>
        /// Default weights: CoverageWeight 0.8, EnvironmentWeight 0.15 and PopularityWeight 0.05
        /// add up to 1.0, while UnfulfilledResourceWeight 0.2 is set apart from them. Sector counts
        /// and all ticket price factors get no default and so start at 0.
        /// </summary>
        public CitySettingsData()
        {
            CitySize = 192;
            MaxBuildingSize = 6;
            FootprintHeight = 0.01f;
            TransportLinesHeight = 5f;
            BuildingMoveHeight = 2f;
            CoverageWeight = 0.8f;
            EnvironmentWeight = 0.15f;
            PopularityWeight = 0.05f;
            UnfulfilledResourceWeight = 0.2f;
            CardDragLine = 200f;
            CoinGenUpdateInterval = 60;
            CoinGenPeriodLength = 150;
            CoinGenPercentToShow = 5;
            ShowFullResourcesForSectors = false;
            MaxSectorSize = 30;
            VehicleToSectorSpawnMultiplier = 1f;
            VehicleGenerationUpdateInterval = 10f;
            DecorationVehicleMax = 200;
            DecorationVehicleRatio = 1f;
            DecorationVehicleMin = 0;
            HoldInterval = 2f;
            HoldThreshold = 100f;
        }

        [Include]
        public int CitySize { get; set; }

        [Include]
        public int MaxBuildingSize { get; set; }

        [Include]
        public float FootprintHeight { get; set; }

        [Include]
        public float TransportLinesHeight { get; set; }

        [Include]
        public float BuildingMoveHeight { get; set; }

        [Include]
        public float EnvironmentWeight { get; set; }

        [Include]
        public float PopularityWeight { get; set; }

        [Include]
        public float CoverageWeight { get; set; }

        [Include]
        public float UnfulfilledResourceWeight { get; set; }

        [Include]
        public float CardDragLine { get; set; }
        [Include]
        public int CoinGenUpdateInterval { get; set; }

        [Include]
        public int CoinGenPeriodLength { get; set; }

        [Include]
        public int CoinGenPercentToShow { get; set; }

        /// <summary>
        /// Properties with private setters can be changed only by this class, so their values come
        /// from the constructor or from deserialization.
        /// </summary>
        [Include]
        public float VehicleToSectorSpawnMultiplier { get; private set; }

        [Include]
        public float VehicleGenerationUpdateInterval { get; private set; }

        [Include] public int DecorationVehicleMax { get; private set; }
        [Include] public float DecorationVehicleRatio { get; private set; }
        [Include] public int DecorationVehicleMin { get; private set; }

        [Include]
        public bool ShowFullResourcesForSectors { get; set; }

        [Include]
        public int MaxSectorSize { get; private set; }
        /// <summary>
        /// The four sector counts have no constructor default, so a data file without them leaves
        /// each at 0.
        /// </summary>
        [Include]
        public int NumberOfCommercialSectors { get; private set; }

        [Include]
        public int NumberOfIndustrialSectors { get; private set; }

        [Include]
        public int NumberOfResidentialSectors { get; private set; }

        [Include]
        public int NumberOfTouristicSectors { get; private set; }

        #region Ticket Price

        //Ticket price
        [Include]
        public float MaxTicketPriceFactor { get; private set; }

        //Scenario VERY LOW
        [Include] public float VeryLowPriceMarginFactor { get; private set; }
        /// <summary>
        /// Each price scenario pairs a margin factor, declared just above its adjustment, with a
        /// line capacity adjustment. All eight scenario values and MaxTicketPriceFactor start at 0
        /// unless data supplies them.
        /// </summary>
        [Include] public float VeryLowPriceLineCapacityAdjustment { get; private set; }
        //Scenario LOW
        [Include] public float LowPriceMarginFactor { get; private set; }
        [Include] public float LowPriceLineCapacityAdjustment { get; private set; }
        //Scenario HIGH
        [Include] public float HighPriceMarginFactor { get; private set; }
        [Include] public float HighPriceLineCapacityAdjustment { get; private set; }
        //Scenario VERY HIGH
        [Include] public float VeryHighPriceMarginFactor { get; private set; }
        [Include] public float VeryHighPriceLineCapacityAdjustment { get; private set; }
        #endregion

        #region Mobilizing / Moviling cards

        /// <summary>
        /// Unlike every other property here, these carry no [Include] attribute. With private
        /// setters, only the constructor assigns them in this class, giving 2 and 100.
        /// </summary>
        public float HoldInterval {get; private set;}
        public float HoldThreshold {get; private set;}

        #endregion
    }
}
