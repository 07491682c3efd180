/*
 * Defines the typed containers that static game data is loaded into, one class per data set, each
 * marked with IDatabaseData so the database layer can hold them all through one interface. Most
 * wrap a single Data field keyed by integer id, or by string for camera constraints and
 * localization, while the list and array files keep their rows in order. A loading component such
 * as TransportVehicleDatabaseComponent parses JSON into the inner collection and wraps it in the
 * matching file class, and readers then reach the rows through that component's typed property.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Goods;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.MapSections;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Sector;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using PlayFab.ClientModels;
using Evrivik.Core;
using Evrivik.Core.Database;
using Evrivik.Core.Player;
using Evrivik.Core.Singleton;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database {
    public class BuildingLimitDatabaseFile : IDatabaseData {
        /// <summary>
        /// Like the other Data fields here, this stays null until a loading component assigns a
        /// parsed collection, so reading it earlier fails.
        /// </summary>
        public Dictionary<int, int> Data;
    }

    public class CameraConstraintDatabaseFile : IDatabaseData {
        /// <summary>
        /// Keyed by string rather than numeric id, so lookups must use the exact name strings
        /// present in the loaded data.
        /// </summary>
        public Dictionary<string, CameraConstraints> Data;
    }

    public class CameraSettingDatabaseFile : IDatabaseData {
        /// <summary>
        /// Holds InfrastructureStatsData values, the same value type used by
        /// CitySettingDatabaseFile and InfrastructureStatDatabaseFile.
        /// </summary>
        public Dictionary<int, InfrastructureStatsData> Data;
    }

    public class CardDatabaseFile : IDatabaseData {
        public Dictionary<int, CardData> Data;
    }

    public class CardPackDatabaseFile : IDatabaseData {
        public Dictionary<int, CardPackData> Data;
    }

    public class CardParamterDatabaseFile : IDatabaseData {
        /// <summary>
        /// An array rather than a dictionary, so entries are reached by position and the count is
        /// fixed once the data is loaded.
        /// </summary>
        public UpgradeData[] Data;
    }

    public class CardPerRarityDatabaseFile : IDatabaseData {
        public List<CardPerRarityData> Data;
    }

    public class CatalogDatabaseFile : IDatabaseData {
        public Dictionary<int, CardData> Items;
        public List<CatalogItem> Bundles;
        public List<CatalogItem> Containers;
        
        /// <summary>
        /// Unlike the other files, the constructor creates all three collections empty, so code can
        /// iterate or add to Items, Bundles and Containers before any data arrives without a null
        /// check.
        /// </summary>
        public CatalogDatabaseFile() {
            Items = new Dictionary<int, CardData>();
            Bundles = new List<CatalogItem>();
            Containers = new List<CatalogItem>();
        }
    }

    public class ChallengeSectorRewardsFile : IDatabaseData {
        public List<ChallengeSectorRewardsData> Data;
    }

    public class CitySettingDatabaseFile : IDatabaseData {
        public Dictionary<int, InfrastructureStatsData> Data;
    }

    public class DecorationVehicleDatabaseFile : IDatabaseData {
        public Dictionary<int, CityVehicleData> Data;
    }

    public class DepotCardSetDatabaseFile : IDatabaseData {
        public List<DepotCardSetData> Data;
    }

    public class DepotDatabaseFile : IDatabaseData {
        public Dictionary<int, DepotData> Data;
    }

    public class GoodsDatabaseFile : IDatabaseData {
        public Dictionary<int, GoodsData> Data;
    }

    public class InfrastructureStatDatabaseFile : IDatabaseData {
        public Dictionary<int, InfrastructureStatsData> Data;
    }

    public class LandmarkDatabaseFile : IDatabaseData {
        public Dictionary<int, LandmarkData> Data;
    }

    public class LocalizationDatabaseFile : IDatabaseData {
        public Dictionary<string, string> Data;
    }

    public class MapSectionsDatabaseFile : IDatabaseData {
        public Dictionary<int, MapSectionsData> Data;
    }

    public class MissionDatabaseFile : IDatabaseData {
        public Dictionary<int, MissionExportData> Data;
    }

    public class ParkDatabaseFile : IDatabaseData {
        public Dictionary<int, ParkData> Data;
    }

    public class PlayerLevelDatabaseFile : IDatabaseData {
        public List<PlayerLevelData> Data;
    }

    public class RCITBuildingDatabaseFile : IDatabaseData {
        public Dictionary<int, RCITBuildingData> Data;
    }

    public class RewardBundleDatabaseFile : IDatabaseData {
        public Dictionary<int, RewardBundle> Data;
    }

    public class RewardDatabaseFile : IDatabaseData {
        public Dictionary<int, Reward> Data;
    }

    public class StoreBannerDatabaseFile : IDatabaseData {
        public Dictionary<int, StoreBannerData> Data;
    }

    public class TimedPackDatabaseFile : IDatabaseData {
        public Dictionary<int, TimedPackData> Data;
    }
    
    public class TransportVehicleDatabaseFile : IDatabaseData {
        /// <summary>
        /// Filled by TransportVehicleDatabaseComponent.LoadFromJSON, which parses the JSON into
        /// this dictionary and reads it back through its TypedData property.
        /// </summary>
        public Dictionary<int, TransportVehicleData> Data;
    }
}
