/*
 * Keeps running totals of a city's buildings, vehicles, occupied tiles and population, adjusted
 * step by step instead of recounted. Callers report each entity or vehicle added or removed
 * through the Increment/Decrement methods. These feed one change routine per kind, which updates
 * the category totals and a per-uid tally. RCIT building data separately adds or removes workers,
 * shoppers and tourists and raises a population event. Tile figures are pulled from City.Instance
 * on demand, and parks also feed pollution into a lazily created satisfaction tracker.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Enums;
using Evrivik.Core.Events;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Stats {
	public class CityStats {
		public int TotalDepots { get; private set; }
		public int TotalRCIT { get; private set; }
		public int TotalResidential { get; private set; }
		public int TotalCommercial { get; private set; }
		public int TotalIndustrial { get; private set; }
		public int TotalTouristic { get; private set; }
		public int TotalParks { get; private set; }
		public int TotalLandmarks { get; private set; }

		public int TotalCityEntities { get; private set; }
		public int TotalDecorationVehicles { get; private set; }
		public int TotalTransportVehicles { get; private set; }
		public int TotalCityVehicles { get; private set; }

		public int InfrastructureTilesCount { get; private set; }
		public int OccupiedTilesCount { get; private set; }
		public float OccupiedTilesPercentage { get; private set; }

		public int TotalWorkers { get; private set; }
		public int TotalShoppers { get; private set; }
		public int TotalTourists { get; private set; }
		/// <summary>
		/// Derived on each read, so it follows the three counters without needing its own reset.
		/// </summary>
		public int TotalPopulation => TotalWorkers + TotalShoppers + TotalTourists;

		/// <summary>
		/// Per static-data uid tallies: each instance placed adds one Add call, and each instance
		/// taken away adds one Remove call.
		/// </summary>
		private CountByTypeDictionary<int> entityCountById;
		private CountByTypeDictionary<int> vehicleCountById;
		private CitySatisfactionTracker satisfactionTracker;

		public CitySatisfactionTracker SatisfactionTracker {
			get {
				// Created on first access, including from the park branch of ChangeEntityCount,
				// and created again after Dispose clears it.
				if(satisfactionTracker == null) {
					satisfactionTracker = new CitySatisfactionTracker();
				}
				return satisfactionTracker;
			}
		}
		public CityCompanyValueCalculator CompanyValueCalculator { get; set; }
		public int GetEntityCountById(int uid) {
			entityCountById.TryGetValue(uid, out int count);
			return count;
		}

		/// <summary>
		/// The key is checked first, so a uid that was never added reads as 0.
		/// </summary>
		public int GetVehicleCountById(int uid) {
			if(vehicleCountById.ContainsKey(uid)) {
				return vehicleCountById[uid];
			}

			return 0;
		}

		public CityStats() {
			entityCountById = new CountByTypeDictionary<int>();
			vehicleCountById = new CountByTypeDictionary<int>();
			CompanyValueCalculator = new CityCompanyValueCalculator();
		}

		public void CountInfrastructureTiles() {
			InfrastructureTilesCount = City.Instance.TileCollection.InfrastructureOccupiedTileCount;
		}

		public void CountOccupiedTiles() {
			OccupiedTilesCount = City.Instance.TileCollection.InfrastructureOccupiedTileCount + City.Instance.EntityCollection.EntityOccupiedTileCount;
		}

		public void CountOccupiedTilesPercentage() {
			// Divides by the full square grid. With CollectionSize 100 and 1234 occupied tiles the
			// ratio is 0.1234, which rounds to 0.123 and scales to about 12.3. It reads
			// OccupiedTilesCount as last stored, so CountOccupiedTiles has to run first for a
			// current value.
			float percentage = OccupiedTilesCount / (float) (City.Instance.TileCollection.CollectionSize * City.Instance.TileCollection.CollectionSize);
			OccupiedTilesPercentage = (float) Math.Round(percentage, 3) * 100;
		}

		public void Dispose() {
			if(satisfactionTracker != null) {
				satisfactionTracker.Dispose();
				satisfactionTracker = null;
			}
			entityCountById = new CountByTypeDictionary<int>();
			vehicleCountById = new CountByTypeDictionary<int>();
			// Tile counts, OccupiedTilesPercentage and CompanyValueCalculator are not reset here;
			// the next Count* calls refresh the tile figures.
			TotalDepots = TotalRCIT = TotalResidential = TotalCommercial = TotalIndustrial = TotalTouristic = TotalParks = TotalLandmarks = TotalCityEntities = 0;
			TotalDecorationVehicles = TotalTransportVehicles = TotalCityVehicles = TotalWorkers = TotalShoppers = TotalTourists = 0;
		}

		public void IncrementEntityCount(CityEntity entity) {
			ChangeEntityCount(entity, 1);
		}

		public void DecrementEntityCount(CityEntity entity) {
			ChangeEntityCount(entity, -1);
		}

		public void IncrementVehicleCount(CityVehicleData vehicleData) {
			ChangeVehicleCount(vehicleData, 1);
		}

		public void DecrementVehicleCount(CityVehicleData vehicleData) {
			ChangeVehicleCount(vehicleData, -1);
		}

		/// <summary>
		/// TotalCityEntities changes for every entity, while at most one category branch matches.
		/// An entity outside the four types moves only the total and its uid tally.
		/// </summary>
		private void ChangeEntityCount(CityEntity entity, int delta) {
			TotalCityEntities += delta;
			if(entity is RCITBuilding) {
				TotalRCIT += delta;
				// The cast assumes every RCITBuilding carries RCITBuildingData. A building type
				// outside the four cases changes TotalRCIT only.
				switch((entity.StaticData as RCITBuildingData).BuildingType) {
				case BuildingTypeEnum.Residential: {
					TotalResidential += delta;
					break;
				}
				case BuildingTypeEnum.Commercial: {
					TotalCommercial += delta;
					break;
				}
				case BuildingTypeEnum.Industrial: {
					TotalIndustrial += delta;
					break;
				}
				case BuildingTypeEnum.Touristic: {
					TotalTouristic += delta;
					break;
				}
				}
			} else if(entity is Park) {
				TotalParks += delta;
				ParkData parkData = (entity.StaticData as ParkData);
				// Pollution is added or removed with the same sign as the count, and the
				// environmental value is recomputed right away.
				SatisfactionTracker.TotalParkPollution += delta * parkData.Pollution;
				SatisfactionTracker.CalculateEnvironmentalValue();
			} else if(entity is Landmark) {
				TotalLandmarks += delta;
			} else if(entity is Depot) {
				TotalDepots += delta;
			}

			// These two loops turn delta into repeated Add or Remove calls. Delta 1 runs the first
			// loop once and skips the second. Delta -1 skips the first and runs the second once (i
			// = -1 >= -1). Delta 0 runs neither.
			for(int i = 1; i <= delta; i++) {
				entityCountById.Add(entity.StaticData.uid);
			}

			for(int i = -1; i >= delta; i--) {
				entityCountById.Remove(entity.StaticData.uid);
			}
		}

		private void ChangeVehicleCount(CityVehicleData vehicleData, int delta) {
			TotalCityVehicles += delta;
			// Any vehicle data that isn't TransportVehicleData is counted as decoration.
			if(vehicleData is TransportVehicleData) {
				TotalTransportVehicles += delta;
			} else {
				TotalDecorationVehicles += delta;
			}

			for(int i = 1; i <= delta; i++) {
				vehicleCountById.Add(vehicleData.uid);
			}

			for(int i = -1; i >= delta; i--) {
				vehicleCountById.Remove(vehicleData.uid);
			}
		}

		public void IncreasePopulation(RCITBuildingData entityData) {
			UpdatePopulation(entityData, 1);
		}

		public void DecreasePopulation(RCITBuildingData entityData) {
			UpdatePopulation(entityData, -1);
		}

		/// <summary>
		/// Each produced good is scaled by sign. Data producing 5 workers and 3 shoppers, removed
		/// with sign -1, lowers TotalWorkers by 5 and TotalShoppers by 3. Other resource types are
		/// ignored.
		/// </summary>
		private void UpdatePopulation(RCITBuildingData entityData, int sign) {
			bool wasUpdated = false;
			int amount;

			var producedGoods = entityData.GetProducedGoods();
			foreach(var goods in producedGoods) {
				amount = sign * goods.Value;
				switch(goods.Key) {
				case ResourceTypeEnum.Workers: {
					TotalWorkers += amount;
					wasUpdated = true;
					break;
				}
				case ResourceTypeEnum.Shoppers: {
					TotalShoppers += amount;
					wasUpdated = true;
					break;
				}
				case ResourceTypeEnum.Tourists: {
					TotalTourists += amount;
					wasUpdated = true;
					break;
				}
				default: {
					break;
				}
				}
			}

			// The event fires once per call, and only when at least one population resource was
			// present.
			if(wasUpdated) {
				EventRelay.Dispatch(CityStatsEvent.PopulationChanged);
			}
		}
	}
}
