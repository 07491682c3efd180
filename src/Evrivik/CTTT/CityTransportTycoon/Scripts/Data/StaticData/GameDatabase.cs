/*
 * Holds the game's static data tables in one singleton and derives lookup indexes from them. Each
 * table lives in a database component, and most public properties just return that component's
 * TypedData. InitializeDatabaseComponents must run first so the component fields exist.
 * InitializeDatabases then reads the loaded data to build an entity map keyed by type, card
 * indexes with card back-references, and per-rarity upgrade arrays; DestroyDatabases clears those
 * indexes in reverse order. Camera settings are assembled separately, only after both camera
 * components have raised LoadComplete.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Sector;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Goods;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.MapSections;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using UnityEngine;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using Evrivik.Core.Debugging;
using Evrivik.Core.Database;
using Evrivik.Core.Player;
using PlayFab.ClientModels;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData
{
    /// <summary>
    /// Instances are reached through BaseSingleton, so every caller shares the same tables and
    /// indexes.
    /// </summary>
    public class GameDatabase : BaseSingleton<GameDatabase>
    {
        public Evrivik.Core.Database.Version Version { get; set; }

        public CameraSettingsData CameraSettings { get { return cameraSettings; } }
        /// <summary>
        /// Cards come from the catalog component's Items dictionary, keyed by card uid;
        /// DestroyCardDatabase clears this dictionary itself.
        /// </summary>
        public Dictionary<int, CardData> CardDatabase { get { return catalogDatabaseComponent.TypedData.Items; } }
        public List<DepotCardSetData> DepotCardSetDatabase { get { return depotCardSetDatabaseComponent.TypedData; } }
        public Dictionary<int, CardPackData> CardPackDatabase { get { return cardPackDatabaseComponent.TypedData; } }
        public List<CardPerRarityData> CardRarityDatabase { get { return cardRarityDatabaseComponent.TypedData; } }
        public Dictionary<int, GoodsData> GoodsDatabase { get { return goodsDatabaseComponent.TypedData; } }
        public Dictionary<int, MapSectionsData> MapSectionsDatabase { get { return mapSectionsDatabaseComponent.TypedData; } }
        public Dictionary<int, StoreBannerData> StoreBannerDatabase { get { return storeBannerDatabaseComponent.TypedData; } }
        public Dictionary<int, TimedPackData> TimedPackDatabase { get { return timedPackDatabaseComponent.TypedData; } }
        public Dictionary<int, TransportVehicleData> TransportVehicleDatabase { get { return transportVehicleDatabaseComponent.TypedData; } }
        public Dictionary<int, CityVehicleData> DecorationVehicleDatabase { get { return cityVehicleDatabaseComponent.TypedData; } }
        public Dictionary<int, InfrastructureStatsData> InfrastructureDatabase { get { return infrastructureStatsDatabaseComponent.TypedData; } }
        public Dictionary<int, MissionExportData> MissionDatabase { get { return missionExportDatabaseComponent.TypedData; } }
        public Dictionary<int, Reward> RewardDatabase { get { return rewardDatabaseComponent.TypedData; } }
        public Dictionary<int, RewardBundle> RewardBundleDatabase { get { return rewardBundleDatabaseComponent.TypedData; } }
        /// <summary>
        /// Null before InitializeUpgradeDatabase and after DestroyUpgradeDatabase; each array is
        /// indexed by card level.
        /// </summary>
        public Dictionary<CardRarityEnum, UpgradeData[]> UpgradeDatabase { get { return upgradeDatabase; } }

        /// <summary>
        /// Uses the Common array's length as the level count for every rarity. For example, 10
        /// Common upgrade rows give 10. When the table is null it returns 1; after initialization
        /// it is never empty, because all four rarity keys are always added.
        /// </summary>
        public int MaxUpgradeLevel
        {
            get
            {
                if (upgradeDatabase == null || upgradeDatabase.Count == 0)
                    return 1;
                
                return upgradeDatabase[CardRarityEnum.Common].Length;
            }
        }

        public CitySettingsData CitySettingsData
        {
            get
            {
                return citySettingsDatabaseComponent.TypedData;
            }
        }

        public List<ChallengeSectorRewardsData> ChallengeSectorRewardsData
        {
            get { return challengeSectorRewardsComponent.TypedData; }
        }

        public List<PlayerLevelData> PlayerLevelData
        {
            get { return playerLevelDatabaseComponent.TypedData; }
        }
        
        public Dictionary<int, int> BuildingLimitData
        {
            get { return buildingLimitDatabaseComponent.TypedData; }
        }

        /// <summary>
        /// Maps an entity data type to that entity component's own uid-keyed dictionary. The
        /// non-generic IDictionary lets dictionaries with different value types share one map.
        /// </summary>
        private Dictionary<Type, System.Collections.IDictionary> entityDatabase;
        private Dictionary<CardRarityEnum, UpgradeData[]> upgradeDatabase;
        /// <summary>
        /// Groups leveled cards by BaseUid. Cards whose uid has no level are left out, so a lookup
        /// for them returns null.
        /// </summary>
        private Dictionary<int, List<CardData>> cardsByBaseUid;
        private Dictionary<CardRarityEnum, List<CardData>> cardsByRarity;
        private Dictionary<CardTypeEnum, List<CardData>> cardsByType;
        
        // mobile data databases
        private CameraSettingsData cameraSettings;
        private TransportVehicleDatabaseComponent transportVehicleDatabaseComponent;
        private CityVehicleDatabaseComponent cityVehicleDatabaseComponent;
        private DepotCardSetDatabaseComponent depotCardSetDatabaseComponent;
        private CardPackDatabaseComponent cardPackDatabaseComponent;
        private CardPerRarityDatabaseComponent cardRarityDatabaseComponent;
        private GoodsDatabaseComponent goodsDatabaseComponent;
        private MapSectionsDatabaseComponent mapSectionsDatabaseComponent;
        private StoreBannerDatabaseComponent storeBannerDatabaseComponent;
        private TimedPackDatabaseComponent timedPackDatabaseComponent;
        private RewardBundleDatabaseComponent rewardBundleDatabaseComponent;
        private RewardDatabaseComponent rewardDatabaseComponent;
        private MissionExportDatabaseComponent missionExportDatabaseComponent;
        private InfrastructureStatsDatabaseComponent infrastructureStatsDatabaseComponent;
        private CitySettingsDatabaseComponent citySettingsDatabaseComponent;
        private ChallengeSectorRewardsComponent challengeSectorRewardsComponent;		
        private PlayerLevelDatabaseComponent playerLevelDatabaseComponent;
        private BuildingLimitDatabaseComponent buildingLimitDatabaseComponent;
        private DepotDatabaseComponent depotDatabaseComponent;
        private ParkDatabaseComponent parkDatabaseComponent;
        private RCITBuildingDatabaseComponent rcitBuildingDatabaseComponent;
        private LandmarkDatabaseComponent landmarkDatabaseComponent;
        private CatalogDatabaseComponent catalogDatabaseComponent;
        private CardParameterDatabaseComponent cardParameterDatabaseComponent;
        private CameraConstraintDatabaseComponent cameraConstraintDatabaseComponent;
        private CameraSettingsDatabaseComponent cameraSettingsDatabaseComponent;

        /// <summary>
        /// Together with the flag below, these gate AssembleCameraSettingsData so it runs only once
        /// both camera tables have loaded, whichever finishes first.
        /// </summary>
        private bool cameraConstraintsLoaded = false;
        private bool generalCameraSettingsLoaded = false;
        
        #region Initialization
        /// <summary>
        /// Creates fresh components, replacing any held before. This must precede
        /// InitializeDatabases and any table property, since those dereference these fields.
        /// </summary>
        public void InitializeDatabaseComponents()
        {
            transportVehicleDatabaseComponent = new TransportVehicleDatabaseComponent();
            cityVehicleDatabaseComponent = new CityVehicleDatabaseComponent();
            cardRarityDatabaseComponent = new CardPerRarityDatabaseComponent();
            depotCardSetDatabaseComponent = new DepotCardSetDatabaseComponent();
            cardPackDatabaseComponent = new CardPackDatabaseComponent();
            goodsDatabaseComponent = new GoodsDatabaseComponent();
            mapSectionsDatabaseComponent = new MapSectionsDatabaseComponent();
            storeBannerDatabaseComponent = new StoreBannerDatabaseComponent();
            timedPackDatabaseComponent = new TimedPackDatabaseComponent();
            rewardBundleDatabaseComponent = new RewardBundleDatabaseComponent();
            rewardDatabaseComponent = new RewardDatabaseComponent();
            missionExportDatabaseComponent = new MissionExportDatabaseComponent();
            infrastructureStatsDatabaseComponent = new InfrastructureStatsDatabaseComponent();
            citySettingsDatabaseComponent = new CitySettingsDatabaseComponent();
            challengeSectorRewardsComponent = new ChallengeSectorRewardsComponent();
            playerLevelDatabaseComponent = new PlayerLevelDatabaseComponent();
            buildingLimitDatabaseComponent = new BuildingLimitDatabaseComponent();
            depotDatabaseComponent = new DepotDatabaseComponent();
            parkDatabaseComponent = new ParkDatabaseComponent();
            rcitBuildingDatabaseComponent = new RCITBuildingDatabaseComponent();
            landmarkDatabaseComponent = new LandmarkDatabaseComponent();
            catalogDatabaseComponent = new CatalogDatabaseComponent();
            cardParameterDatabaseComponent = new CardParameterDatabaseComponent();

            cameraConstraintDatabaseComponent = new CameraConstraintDatabaseComponent();
            // The handler is attached before any loading, so the completion event cannot fire
            // unobserved. The handler detaches itself after its first call.
            cameraConstraintDatabaseComponent.LoadComplete += OnCameraConstraintsLoaded;

            cameraSettingsDatabaseComponent = new CameraSettingsDatabaseComponent();
            cameraSettingsDatabaseComponent.LoadComplete += OnGeneralCameraSettingsLoaded;
        }
        
        /// <summary>
        /// Only drops references. Any table property read afterwards throws on the null component,
        /// and the cached cameraSettings object is left as it was.
        /// </summary>
        public void ClearDatabaseComponents()
        {
            cameraSettingsDatabaseComponent = null;
            transportVehicleDatabaseComponent = null;
            cityVehicleDatabaseComponent = null;
            cardRarityDatabaseComponent = null;
            depotCardSetDatabaseComponent = null;
            cardPackDatabaseComponent = null;
            storeBannerDatabaseComponent = null;
            timedPackDatabaseComponent = null;
            rewardBundleDatabaseComponent = null;
            rewardDatabaseComponent = null;
            missionExportDatabaseComponent = null;
            infrastructureStatsDatabaseComponent = null;
            citySettingsDatabaseComponent = null;
            challengeSectorRewardsComponent = null;
            playerLevelDatabaseComponent = null;
            buildingLimitDatabaseComponent = null;
            depotDatabaseComponent = null;
            parkDatabaseComponent = null;
            rcitBuildingDatabaseComponent = null;
            landmarkDatabaseComponent = null;
            catalogDatabaseComponent = null;
            cardParameterDatabaseComponent = null;
            cameraConstraintDatabaseComponent = null;
            cameraSettingsDatabaseComponent = null;
        }
        
        /// <summary>
        /// Requires the components' data to be loaded already, because each step reads TypedData.
        /// </summary>
        public void InitializeDatabases()
        {
            InitializeEntityDatabase();
            InitializeCardDatabase();
            InitializeUpgradeDatabase();
        }

        /// <summary>
        /// Tears down in the reverse order of InitializeDatabases.
        /// </summary>
        public void DestroyDatabases()
        {
            DestroyUpgradeDatabase();
            DestroyCardDatabase();
            DestroyEntityDatabase();
        }

        /// <summary>
        /// Linear scan that returns the MaxLevel of the first row matching the rarity. It returns 0
        /// when the rarity has no row.
        /// </summary>
        public int GetMaxLevelByCardRarity(CardRarityEnum rarity)
        {
            foreach (var cardPerRarityData in CardRarityDatabase)
            {
                if(cardPerRarityData.CardRarity == rarity)
                    return cardPerRarityData.MaxLevel;
            }

            return 0;
        }      

        /// <summary>
        /// A new map is built on each call, so calling it again does not hit duplicate-key errors
        /// from Add. It stores the components' dictionary references, not copies, so lookups see
        /// component data directly.
        /// </summary>
        private void InitializeEntityDatabase()
        {
            entityDatabase = new Dictionary<Type, System.Collections.IDictionary>();
            entityDatabase.Add(typeof(RCITBuildingData), rcitBuildingDatabaseComponent.TypedData);
            entityDatabase.Add(typeof(DepotData), depotDatabaseComponent.TypedData);
            entityDatabase.Add(typeof(LandmarkData), landmarkDatabaseComponent.TypedData);
            entityDatabase.Add(typeof(ParkData), parkDatabaseComponent.TypedData);
        }

        /// <summary>
        /// Clearing each value empties the entity components' own dictionaries, not only this map,
        /// so their data is gone until it is reloaded.
        /// </summary>
        private void DestroyEntityDatabase()
        {
            if (entityDatabase != null)
            {
                foreach (var keyValuePair in entityDatabase)
                    keyValuePair.Value.Clear();

                entityDatabase.Clear();
                entityDatabase = null;
            }
        }

        /// <summary>
        /// Rebuilds all three indexes from scratch, then makes one pass over the cards, setting
        /// back-references and filling the indexes.
        /// </summary>
        private void InitializeCardDatabase()
        {
            cardsByBaseUid = new Dictionary<int, List<CardData>>();
            cardsByRarity = new Dictionary<CardRarityEnum, List<CardData>>();
            cardsByType = new Dictionary<CardTypeEnum, List<CardData>>();

            // A card with entity data gets an entity link; only a card without one gets a vehicle
            // link. A card holding both therefore links only its entity.
            foreach (var keyValuePair in CardDatabase)
            {
                // Setup backward reference
                if (keyValuePair.Value.EntityData != null)
                    LinkEntityToCard(keyValuePair);
                else if (keyValuePair.Value.TransportVehicleData != null)
                    LinkVehicleToCard(keyValuePair);

                AddToCardsByBaseUid(keyValuePair.Value);
                AddToCardsByRarity(keyValuePair.Value);
                AddToCardsByType(keyValuePair.Value);
            }
        }
        
        /// <summary>
        /// Clears the catalog's card dictionary itself, so GetCardByUid returns null afterwards.
        /// The index dictionaries stay allocated but empty, so their getters also return null.
        /// </summary>
        private void DestroyCardDatabase()
        {
            if (CardDatabase != null)
                CardDatabase.Clear();

            if (cardsByBaseUid != null)
                cardsByBaseUid.Clear();

            if (cardsByRarity != null)
                cardsByRarity.Clear();

            if (cardsByType != null)
                cardsByType.Clear();
        }

        /// <summary>
        /// Lists keep CardDatabase enumeration order. For example, two leveled cards with BaseUid
        /// 12 end up in one list of two under key 12.
        /// </summary>
        private void AddToCardsByBaseUid(CardData card)
        {
            if (!card.UidHasLevel())
                return;
        
            var baseUid = card.BaseUid;
            // The list is created the first time a key is seen; later cards with that key are
            // appended to it.
            if (!cardsByBaseUid.ContainsKey(baseUid))
            {
                var gtr = new List<CardData>();
                cardsByBaseUid.Add(baseUid, gtr);
            }
            cardsByBaseUid[baseUid].Add(card);
        }
        
        private void AddToCardsByRarity(CardData card)
        {
            var rarity = card.CardRarity;
            if (!cardsByRarity.ContainsKey(rarity))
            {
                var gtr = new List<CardData>();
                cardsByRarity.Add(rarity, gtr);
            }
            cardsByRarity[rarity].Add(card);
        }

        private void AddToCardsByType(CardData card)
        {
            var type = card.CardType;
            if (!cardsByType.ContainsKey(type))
            {
                var gtr = new List<CardData>();
                cardsByType.Add(type, gtr);
            }
            cardsByType[type].Add(card);
        }
        
        /// <summary>
        /// Splits parameter rows by rarity while keeping their order, so an entry's position in its
        /// array is the card level that GetUpgradeDataByRarityAndLevel uses. Rows with any other
        /// rarity value are dropped.
        /// </summary>
        private void InitializeUpgradeDatabase()
        {
            var commonUpgrades = new List<UpgradeData>();
            var rareUpgrades = new List<UpgradeData>();
            var epicUpgrades = new List<UpgradeData>();
            var legendaryUpgrades = new List<UpgradeData>();

            foreach (var cardParameter in cardParameterDatabaseComponent.TypedData)
            {
                switch (cardParameter.CardRarity)
                {
                    case CardRarityEnum.Common:
                        commonUpgrades.Add(cardParameter);
                        break;
                    case CardRarityEnum.Rare:
                        rareUpgrades.Add(cardParameter);
                        break;
                    case CardRarityEnum.Epic:
                        epicUpgrades.Add(cardParameter);
                        break;
                    case CardRarityEnum.Legendary:
                        legendaryUpgrades.Add(cardParameter);
                        break;
                }
            }

            // All four keys are always present, even with empty arrays. A rarity without rows
            // therefore finds an empty array and yields null for every level.
            upgradeDatabase = new Dictionary<CardRarityEnum, UpgradeData[]>()
            {
                { CardRarityEnum.Common, commonUpgrades.ToArray() },
                { CardRarityEnum.Rare, rareUpgrades.ToArray() },
                { CardRarityEnum.Epic, epicUpgrades.ToArray() },
                { CardRarityEnum.Legendary, legendaryUpgrades.ToArray() }
            };
        }
        
        private void DestroyUpgradeDatabase()
        {
            if (upgradeDatabase != null)
            {
                upgradeDatabase.Clear();
                upgradeDatabase = null;
            }
        }
        #endregion

        #region Camera Settings Loading
        /// <summary>
        /// Sets this side's flag and attempts assembly, which succeeds only if the general settings
        /// are already in. Unsubscribing means a later LoadComplete from this component does not
        /// rebuild the settings.
        /// </summary>
        private void OnCameraConstraintsLoaded()
        {
            cameraConstraintsLoaded = true;
            AssembleCameraSettingsData();
            cameraConstraintDatabaseComponent.LoadComplete -= OnCameraConstraintsLoaded;
        }

        /// <summary>
        /// Mirror of the constraints handler. Whichever of the two fires second triggers the actual
        /// build.
        /// </summary>
        private void OnGeneralCameraSettingsLoaded()
        {
            generalCameraSettingsLoaded = true;
            AssembleCameraSettingsData();
            cameraSettingsDatabaseComponent.LoadComplete -= OnGeneralCameraSettingsLoaded;
        }

        /// <summary>
        /// A new CameraSettingsData is created each time both flags are true; the object held
        /// before is replaced, not updated.
        /// </summary>
        private void AssembleCameraSettingsData()
        {
            if (cameraConstraintsLoaded && generalCameraSettingsLoaded)
            {
                cameraSettings = new CameraSettingsData();
                cameraSettings.LoadSettings(cameraConstraintDatabaseComponent, cameraSettingsDatabaseComponent);
            }
        }
        #endregion

        #region Getters
        /// <summary>
        /// Matches T exactly against the registered types, so a base type such as EntityData is not
        /// found. In that case it returns a default dictionary enumerator instead of one over any
        /// data. Callers receive a non-generic enumerator and must cast Current.
        /// </summary>
        public System.Collections.IEnumerator GetEntityDatabaseEnumerator<T>() where T : EntityData
        {
            if (entityDatabase.ContainsKey(typeof(T)))
                return entityDatabase[typeof(T)].Values.GetEnumerator();

            return default(Dictionary<int, EntityData>.Enumerator);
        }

        /// <summary>
        /// When T is not a registered key, the internal lookup searches every dictionary. If the
        /// entry it finds is not a T, this cast throws InvalidCastException.
        /// </summary>
        public T GetEntityDataByUID<T>(int UID) where T : EntityData
        {
            return (T)GetEntityDataByUIDInternal(typeof(T), UID);
        }

        /// <summary>
        /// Returns null without searching when the type does not derive from EntityData.
        /// </summary>
        public EntityData GetEntityDataByUID(System.Type type, int UID)
        {
            return typeof(EntityData).IsAssignableFrom(type) ? GetEntityDataByUIDInternal(type, UID) : null;
        }

        /// <summary>
        /// Only Depot, Landmark, Park and RCIT map to entity tables; every other card type yields
        /// null.
        /// </summary>
        public EntityData GetEntityDataByUID(CardTypeEnum type, int UID)
        {
            switch (type)
            {
                case CardTypeEnum.Depot:
                    return GetEntityDataByUIDInternal(typeof(DepotData), UID);
                case CardTypeEnum.Landmark:
                    return GetEntityDataByUIDInternal(typeof(LandmarkData), UID);
                case CardTypeEnum.Park:
                    return GetEntityDataByUIDInternal(typeof(ParkData), UID);
                case CardTypeEnum.RCIT:
                    return GetEntityDataByUIDInternal(typeof(RCITBuildingData), UID);
                default:
                    return null;
            }
        }

        /// <summary>
        /// AsReadOnly wraps the catalog's bundle list rather than copying it, so later changes to
        /// that list show through.
        /// </summary>
        public ReadOnlyCollection<CatalogItem> GetCatalogBundles()
        {
            return catalogDatabaseComponent.TypedData.Bundles.AsReadOnly();
        }

        /// <summary>
        /// Like the other TryGetValue getters below, this returns null, not an exception, for an
        /// unknown uid.
        /// </summary>
        public CardData GetCardByUid(int uid)
        {
            CardData cardData;
            CardDatabase.TryGetValue(uid, out cardData);
            return cardData;
        }

        /// <summary>
        /// Returns null rather than an empty list when no leveled card has this BaseUid. The
        /// returned list is the index's own instance.
        /// </summary>
        public List<CardData> GetCardsByBaseUid(int baseUid)
        {
            List<CardData> outData;
            cardsByBaseUid.TryGetValue(baseUid, out outData);
            return outData;
        }

        public List<CardData> GetCardsByRarity(CardRarityEnum rarity)
        {
            List<CardData> outData;
            cardsByRarity.TryGetValue(rarity, out outData);
            return outData;
        }

        public List<CardData> GetCardsByType(CardTypeEnum type)
        {
            List<CardData> outData;
            cardsByType.TryGetValue(type, out outData);
            return outData;
        }

        /// <summary>
        /// Linear scan over all cards, skipping those without entity data; the first card whose
        /// entity uid matches wins. A miss is logged as an error and returns null.
        /// </summary>
        public CardData GetCardFromEntityUid(int entityUid)
        {
            foreach (var card in CardDatabase)
            {
                if (card.Value.EntityData == null)
                    continue;

                if(card.Value.EntityData.uid == entityUid)
                    return card.Value;
            }
            DebugTools.LogError("[GameDatabase] - Failed to find entity's associated card.");
            return null;
        }

        public TransportVehicleData GetTransportVehicleDataByUID(int uid)
        {
            TransportVehicleData transportVehicleData;
            TransportVehicleDatabase.TryGetValue(uid, out transportVehicleData);
            return transportVehicleData;
        }

        public CityVehicleData GetDecorationVehicleData(int uid)
        {
            CityVehicleData decorationVehicleData;
            DecorationVehicleDatabase.TryGetValue(uid, out decorationVehicleData);
            return decorationVehicleData;
        }

        /// <summary>
        /// Copies the keys to a list on every call so an index can be picked through the shared
        /// random number generator singleton; the cost grows with table size.
        /// </summary>
        public CityVehicleData GetRandomDecorationVehicleData()
        {
            List<int> UIDs = DecorationVehicleDatabase.Keys.ToList();

            var index = BaseSingleton<RandomNumberGenerator>.Instance.Range(0, UIDs.Count);

            return DecorationVehicleDatabase[UIDs[index]];
        }

        public InfrastructureStatsData GetInfrastructureStatsByUid(int uid)
        {
            InfrastructureStatsData infrastructureStatsData;
            InfrastructureDatabase.TryGetValue(uid, out infrastructureStatsData);
            return infrastructureStatsData;
        }

        public CardPackData GetCardPackDataByUid(int uid)
        {
            CardPackData cardPackData;
            CardPackDatabase.TryGetValue(uid, out cardPackData);
            return cardPackData;
        }

        /// <summary>
        /// Each call wraps the data in a new CardPack, so repeated calls give separate instances;
        /// an unknown uid gives null.
        /// </summary>
        public CardPack CreateCardPackByUid(int uid)
        {
            CardPackData cardPackData;
            CardPackDatabase.TryGetValue(uid, out cardPackData);
            
            if (cardPackData != null)
                return new CardPack(cardPackData);
            
            return null;
        }

        public RewardBundle GetRewardBundleByUid(int uid)
        {
            RewardBundle rewardBundle;
            RewardBundleDatabase.TryGetValue(uid, out rewardBundle);
            return rewardBundle;
        }

        public Reward GetRewardByUid(int uid)
        {
            Reward outReward;
            RewardDatabase.TryGetValue(uid, out outReward);
            return outReward;
        }
        
        /// <summary>
        /// Goods are keyed by the enum's integer value. For example, a resource type whose
        /// underlying value is 3 looks up key 3.
        /// </summary>
        public GoodsData GetGoodsDataByResourceType(ResourceTypeEnum resourceType)
        {
            GoodsData outData;
            GoodsDatabase.TryGetValue((int)resourceType, out outData);
            return outData;
        }

        /// <summary>
        /// Linear scan that returns the first section whose MapSection matches, or null.
        /// </summary>
        public MapSectionsData GetMapSectionByMapSectionEnum(MapSectionsEnum mapSection)
        {
            foreach (var pair in MapSectionsDatabase)
            {
                if (pair.Value.MapSection == mapSection)
                    return pair.Value;
            }

            return null;
        }

        /// <summary>
        /// The level is a zero-based array index: level 0 gives the first row, and a level equal to
        /// the array length gives null. The level must not be negative, because a negative value
        /// passes the length check and the indexing throws.
        /// </summary>
        public UpgradeData GetUpgradeDataByRarityAndLevel(CardRarityEnum rarity, int cardLevel)
        {
            UpgradeData[] upgrades;
            if (UpgradeDatabase.TryGetValue(rarity, out upgrades) && cardLevel < upgrades.Length)
            {
                return upgrades[cardLevel];
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Stores the card's key on its entity, so the entity can refer back to the card that owns
        /// it.
        /// </summary>
        private void LinkEntityToCard(KeyValuePair<int, CardData> card)
        {
            EntityData entity = card.Value.EntityData;
            if(entity != null)
                entity.SetupCardId(card.Key);
        }

        /// <summary>
        /// Vehicle counterpart of LinkEntityToCard: it stores the card's key on its transport
        /// vehicle data.
        /// </summary>
        private void LinkVehicleToCard(KeyValuePair<int, CardData> card)
        {
            TransportVehicleData vehicle = card.Value.TransportVehicleData;
            if(vehicle != null)
                vehicle.SetupCardId(card.Key);
        }

        /// <summary>
        /// Gets the card of next level, based on the level in the CardData
        /// The next level of a card is the next entry in the database (uid + 1).
        /// </summary>
        public CardData GetCardOfNextLevel(CardData cardData)
        {
            // Takes the card at uid + 1 without checking that it shares the same BaseUid. For
            // example, uid 1003 gives the card at 1004. If no card has that uid, the error is
            // logged and the input card itself is returned, so callers see no change rather than
            // null.
            int nextIndex = cardData.uid + 1;

            if (!CardDatabase.ContainsKey(nextIndex))
            {
                DebugTools.LogError("[GetCardOfNextLevel] - Error: the next level doesn't exist for card {0} lv {1}", cardData.BaseUid, cardData.LevelUid);
                return cardData;
            }

            return CardDatabase[nextIndex];
        }

        public CardData GetCardOfPreviousLevel(CardData cardData)
        {
            // Same rule downward: uid 1004 gives 1003. A missing uid returns the input card after
            // logging.
            int previousIndex = cardData.uid - 1;
            
            if (!CardDatabase.ContainsKey(previousIndex))
            {
                DebugTools.LogError("[GetCardOfPreviousLevel] - Error: the previous level doesn't exist for card {0} lv {1}", cardData.BaseUid, cardData.LevelUid);
                return cardData;
            }
            
            return CardDatabase[previousIndex];
        }

        /// <summary>
        /// An exact entry for the player's level wins. Otherwise it takes the nearest lower level
        /// that has an entry, checking down to level 0. For example, with entries for levels 1 and
        /// 5, player level 7 checks 6, then 5, and returns level 5's limit.
        /// </summary>
        public int GetCurrentBuildingLimit()
        {
            int currentLevel = Player.PlayerLevel.CurrentLevelData.currentLevel;
            
            // Stays 0 when no level at or below the current one has an entry.
            int currentBuildingLimit = 0;
            if (BuildingLimitData.ContainsKey(currentLevel))
                return BuildingLimitData[Player.PlayerLevel.CurrentLevelData.currentLevel];
            
            // fallback, try getting building limit data from earlier levels
            for (int i = currentLevel - 1; i >= 0; i--)
            {
                if (BuildingLimitData.ContainsKey(i))
                {
                    currentBuildingLimit = BuildingLimitData[i];
                    break;
                }
            }
            return currentBuildingLimit;
        }

        #region Internal Getters
        /// <summary>
        /// For a registered type, only that type's dictionary is searched, and a missing uid
        /// returns null without checking the others. For any other type, each registered dictionary
        /// is searched in the map's enumeration order, and the first one containing the uid wins.
        /// The boxed int key must match the dictionaries' int keys.
        /// </summary>
        private EntityData GetEntityDataByUIDInternal(Type type, int uid)
        {
            System.Collections.IDictionary dict;
            if (entityDatabase.TryGetValue(type, out dict))
            {
                if (dict.Contains(uid))
                    return (EntityData)entityDatabase[type][uid];
            }
            else
            {
                foreach (KeyValuePair<Type, System.Collections.IDictionary> keyValuePair in entityDatabase)
                {
                    System.Collections.IDictionary dictionary = keyValuePair.Value;
                    if (dictionary.Contains(uid))
                        return (EntityData)dictionary[uid];
                }
            }
            return null;
        }
        #endregion
    }
}
