/*
 * Tracks city satisfaction as coverage, environment and popularity scores and blends them into
 * GlobalValue using weights from CityManager.CitySettings. Vehicle pollution is summed from depots
 * at initialization and then adjusted by vehicle add and remove events. When transport lines are
 * resolved, resource totals are recounted from all sectors and environment and coverage are
 * recomputed, each dispatching its change event. Dispose unregisters the event types registered at
 * initialization.
 */
using System;
using UnityEngine;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Stats
{
    public class CitySatisfactionTracker : IEventObserver
    {
        private readonly Type[] relayEventTypes = new[]
        {
            typeof(CityEvent),
            typeof(TransportLineResolutionEvents)
        };

        public CitySatisfactionTracker()
        {
        }

        public int TotalVehiclePollution { get; set; }

        public int TotalParkPollution { get; set; }

        public int TotalResources { get; set; }

        public int TotalUnfulfilledResources { get; set; }

        public int EnvironmentValue { get; set; }

        public int PopularityValue { get; set; }

        public int CoverageValue { get; set; }

        /// <summary>
        /// Weighted sum: for example, coverage 80, environment 50 and popularity 60 with weights
        /// 0.5, 0.3 and 0.2 give 40 + 15 + 12 = 67.
        /// </summary>
        public float GlobalValue
        {
            get { return (CoverageValue * CityManager.CitySettings.CoverageWeight) + (EnvironmentValue * CityManager.CitySettings.EnvironmentWeight) + (PopularityValue * CityManager.CitySettings.PopularityWeight); }
        }

        /// <summary>
        /// Adds to TotalVehiclePollution without resetting it, so each call adds every depot
        /// vehicle's pollution again.
        /// </summary>
        public void InitializeEntityDependantStats()
        {
            EventRelay.Register(this, relayEventTypes);

            foreach (Depot depot in BaseSingleton<City>.Instance.EntityCollection.Depots)
            {
                foreach (TransportVehicleData vehicleData in depot.TransportVehicleDatas)
                {
                    TotalVehiclePollution += vehicleData.Pollution;
                }
            }

            CalculateEnvironmentalValue();
        }

        public void Dispose()
        {
            EventRelay.Unregister(this, relayEventTypes);
        }

        public void CalculateCoverage()
        {
            // Guards the division. With no resources, coverage is 0, not 100.
            if (TotalResources == 0)
            {
                CoverageValue = 0;
            }
            else
            {
                // Uses integer arithmetic: 200 resources with 33 unfulfilled give 100 - 3300/200 =
                // 100 - 16 = 84.
                CoverageValue = (100 - (100 * TotalUnfulfilledResources / TotalResources));
            }

            EventRelay.Dispatch(CityStatsEvent.CoverageChanged);
        }

        public void CalculateEnvironmentalValue()
        {
            // Example: park pollution 10, vehicle pollution 30, and 20 unfulfilled with weight
            // 0.5, which truncates to 10. Environment is then 100 - 10 - 30 - 10 = 50, and results
            // are clamped to the range 0 to 100.
            int unfulfilledResourcePollution = (int)(TotalUnfulfilledResources * CityManager.CitySettings.UnfulfilledResourceWeight);
            EnvironmentValue = Mathf.Max(0, Mathf.Min(100, (100 - TotalParkPollution - TotalVehiclePollution - unfulfilledResourcePollution)));

            EventRelay.Dispatch(CityStatsEvent.EnvironmentChanged);
        }

        /// <summary>
        /// Resets both totals, then sums across all sectors. The goods produced by each building's
        /// static data go into TotalResources, and the values of each sector's ProducedGoods go
        /// into TotalUnfulfilledResources.
        /// </summary>
        private void CalculateResources()
        {
            TotalResources = 0;
            TotalUnfulfilledResources = 0;

            foreach (var pair in BaseSingleton<City>.Instance.SectorManager.Sectors)
            {
                foreach (Sector sector in pair.Value)
                {
                    foreach (RCITBuilding building in sector.Buildings)
                    {
                        foreach (var production in building.StaticData.GetProducedGoods())
                        {
                            TotalResources += production.Value;
                        }
                    }
                    
                    foreach (var sectorUnproduction in sector.ProducedGoods)
                    {
                        TotalUnfulfilledResources += sectorUnproduction.Value;
                    }
                }
            }
           
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is CityEvent)
            {
                switch ((CityEvent)gameEvent)
                {
                    case CityEvent.VehicleAdded:
                        // The type check lets a payload of another type pass without a cast
                        // exception.
                        if (data != null && data is TransportVehicleData)
                        {
                            var vehicle = (TransportVehicleData)data;
                            TotalVehiclePollution += vehicle.Pollution;
                            CalculateEnvironmentalValue();
                        }

                        break;
                    case CityEvent.VehicleRemoved:
                        if (data != null && data is TransportVehicleData)
                        {
                            var vehicle = (TransportVehicleData)data;
                            TotalVehiclePollution -= vehicle.Pollution;
                            CalculateEnvironmentalValue();
                        }

                        break;
                }
            }

            if (gameEvent is TransportLineResolutionEvents)
            {
                var cityEvent = (TransportLineResolutionEvents)gameEvent;

                switch (cityEvent)
                {
                    case TransportLineResolutionEvents.ResolvedLines:
                        // Resources are recounted first because both of the following calculations
                        // read the new totals.
                        CalculateResources();
                        CalculateEnvironmentalValue();
                        CalculateCoverage();
                        break;
                }
            }
        }
    }
}
