/*
 * Keeps the city's runtime registry of placed entities and the indexes built over it: entities by
 * instance ID, the entity and any unfinished construction on each grid tile, the transport lines
 * crossing each tile, and depots both in one list and grouped by transport family. Adding, moving
 * and removing entities keep these maps, the entity save data, city statistics and sectors in
 * step, and each of those public changes ends by saving the world-entities save type. On load,
 * CreateLoadedEntities rebuilds entities from save data. InitializeTransportLines then registers
 * each depot's line with tiles, sectors and the transport network, and starts line resolution.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Evrivik.Core.Debugging;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City {
    public class EntityCollection : ISerializedModule<BaseSaveComponent> {
        public ReadOnlyCollection<Depot> Depots => depots.AsReadOnly();

        /// <summary>
        /// Sums the footprint tile counts of every registered entity, adding each entity's count
        /// without merging tiles. Each read builds a fresh list through GetEntities.
        /// </summary>
        public int EntityOccupiedTileCount {
            get {
                int count = 0;
                ReadOnlyCollection<CityEntity> allEntities = GetEntities();
                for (int i = 0; i < allEntities.Count; i++) {
                    count += allEntities[i].CityTiles.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Maps each tile to the lines passing over it. A tile's list is created on its first add
        /// and stays in the map even after it empties.
        /// </summary>
        private readonly Dictionary<CityTile, List<TransportLine>> tileTransportLineMap;
        /// <summary>
        /// Footprint index in which every tile covered by a registered entity points back at that
        /// entity. AddEntity, MoveEntity and RemoveFromTiles keep it in step with entitiesMap.
        /// </summary>
        private readonly Dictionary<CityTile, CityEntity> tileEntityMap;
        /// <summary>
        /// Tiles reserved by a construction that has not finished. IsTileOccupied treats these the
        /// same as entity tiles.
        /// </summary>
        private readonly Dictionary<CityTile, BuildingConstruction> tileBuildingConstructionMap;
        /// <summary>
        /// Keyed by entityInstanceID from each entity's save data. AddEntity rejects a second
        /// entity with the same ID.
        /// </summary>
        private readonly Dictionary<int, CityEntity> entitiesMap;
        private List<Depot> depots;
        /// <summary>
        /// Holds one list per TransportFamilyEnum value, all created in the constructor, so
        /// GetDepotsByType and CreateDepotReferences can index without checking for missing keys.
        /// </summary>
        private Dictionary<TransportFamilyEnum, List<Depot>> depotsByType;

        private EntityCollectionSaveComponent saveComponent;
        BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent => saveComponent;
        /// <summary>
        /// Uses an as-cast, so it yields null if the component holds an object that is not
        /// EntityCollectionSaveData.
        /// </summary>
        public EntityCollectionSaveData SaveData => saveComponent.SaveData as EntityCollectionSaveData;

        public EntityCollection() {
            saveComponent = new EntityCollectionSaveComponent();
            entitiesMap = new Dictionary<int, CityEntity>();
            tileEntityMap = new Dictionary<CityTile, CityEntity>();
            tileTransportLineMap = new Dictionary<CityTile, List<TransportLine>>();
            tileBuildingConstructionMap = new Dictionary<CityTile, BuildingConstruction>();
            depots = new List<Depot>();
            depotsByType = new Dictionary<TransportFamilyEnum, List<Depot>>();

            foreach (TransportFamilyEnum transportType in Enum.GetValues(typeof(TransportFamilyEnum))) {
                depotsByType.Add(transportType, new List<Depot>());
            }
        }

        /// <summary>
        /// Call dispose to properly memory manage all entities in the collection
        /// </summary>
        public void Dispose() {
            // Empties the maps without destroying any entity game objects. Because depots and
            // depotsByType are set to null, the instance must not be used after this call.
            saveComponent.Dispose();
            saveComponent = null;
            entitiesMap.Clear();
            tileEntityMap.Clear();
            tileTransportLineMap.Clear();
            tileBuildingConstructionMap.Clear();
            depots.Clear();
            depots = null;
            depotsByType.Clear();
            depotsByType = null;

        }

        /// <summary>
        /// Copies the dictionary values into a new list on every call. The order follows dictionary
        /// enumeration.
        /// </summary>
        public ReadOnlyCollection<CityEntity> GetEntities() {
            return entitiesMap.Values.ToList().AsReadOnly();
        }

        /// <summary>
        /// Entities loaded here are not added to sectors. Depots load last so that each depot's
        /// Load can find the others.
        /// </summary>
        public void CreateLoadedEntities() {
            LoadRCITBuildings();
            LoadLandmarkBuildings();
            LoadParks();
            LoadDepots();
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method only take effect in builds
        /// that define DEV. It destroys game objects and empties the indexes but leaves statistics,
        /// sectors and save data as they are.
        /// </summary>
        [System.Diagnostics.Conditional("DEV")]
        public void ClearEntities() {
            foreach (KeyValuePair<int, CityEntity> kvp in entitiesMap) {
                UnityEngine.Object.Destroy(kvp.Value.gameObject);
            }

            entitiesMap.Clear();
            tileEntityMap.Clear();

            // Copied to a list first because CancelConstruction removes entries from the
            // dictionary that would otherwise be enumerated at the same time.
            List<BuildingConstruction> constructions = tileBuildingConstructionMap.Values.ToList();

            foreach (BuildingConstruction construction in constructions) {
                CancelConstruction(construction);
            }

            tileBuildingConstructionMap.Clear();
            tileTransportLineMap.Clear();
            depots.Clear();

            foreach (TransportFamilyEnum transportType in Enum.GetValues(typeof(TransportFamilyEnum))) {
                depotsByType[transportType].Clear();
            }
        }

        /// <summary>
        /// Returns true when an entity or an unfinished construction covers the tile. Transport
        /// lines alone never make a tile occupied.
        /// </summary>
        public bool IsTileOccupied(CityTile tile) {
            return tileEntityMap.ContainsKey(tile) || tileBuildingConstructionMap.ContainsKey(tile);
        }

        /// <summary>
        /// A null tile logs an error and returns null. An unoccupied tile returns null without
        /// logging, through TryGetValue.
        /// </summary>
        public CityEntity GetEntityOnTile(CityTile tile) {
            if (tile == null) {
                DebugTools.LogError("Tile is null!");
                return null;
            }
            CityEntity entity;
            tileEntityMap.TryGetValue(tile, out entity);
            return entity;
        }

        public BuildingConstruction GetConstructionOnTile(CityTile tile) {
            if (tile == null) {
                DebugTools.LogError("Tile is null!");
                return null;
            }
            BuildingConstruction construction;
            tileBuildingConstructionMap.TryGetValue(tile, out construction);
            return construction;
        }

        public CityEntity GetEntity(int id) {
            CityEntity entity;
            entitiesMap.TryGetValue(id, out entity);
            return entity;
        }

        /// <summary>
        /// Returns a read-only view of the live list, so it reflects depots added or removed later.
        /// </summary>
        public ReadOnlyCollection<Depot> GetDepotsByType(TransportFamilyEnum type) {
            return depotsByType[type].AsReadOnly();
        }

        /// <summary>
        /// The save data is appended first. The entity is then registered and claims its tiles,
        /// cancelling any construction there unless cancelConstruction is false, and finally the
        /// world entities are saved. Unlike loading, this path adds RCIT buildings to their sector.
        /// </summary>
        public void AddNewEntity(CityEntity entity, bool cancelConstruction = true) {
            SaveData.Add(entity.SaveData);
            AddEntity(entity, cancelConstruction: cancelConstruction);
            SaveSystem.Save(SaveType.WorldEntities);
        }

        /// <summary>
        /// Ignores entities whose ID is not registered. Otherwise it undoes AddEntity: depot lists,
        /// the tile footprint, sector and population for RCIT buildings, then the ID map, entity
        /// count and save data, before destroying the game object and saving.
        /// </summary>
        public void RemoveEntity(CityEntity entity) {
            if (!entitiesMap.ContainsKey(entity.SaveData.entityInstanceID)) {
                return;
            }

            Depot depotEntity = entity as Depot;

            if (depotEntity != null) {
                RemoveDepotReferences(depotEntity);
            }

            RemoveFromTiles(entity.GridPos, entity.Length, entity.Width);

            RCITBuilding rewardBuilding = entity as RCITBuilding;

            if (rewardBuilding != null) {
                City.Instance.SectorManager.RemoveFromSector(rewardBuilding);
                CityManager.CityStats.DecreasePopulation(rewardBuilding.StaticData);
            }

            entitiesMap.Remove(entity.SaveData.entityInstanceID);
            CityManager.CityStats.DecrementEntityCount(entity);
            SaveData.Remove(entity.SaveData);      // remove save data from world-entities.gd

            UnityEngine.Object.Destroy(entity.gameObject);

            SaveSystem.Save(SaveType.WorldEntities);
        }

        /// <summary>
        /// A null construction or one without BuildingData returns with no change. The footprint is
        /// read before the construction is stopped and recycled. Length runs along y and width
        /// along x, so a construction at (5,3) with length 2 and width 3 frees x 5..7 on rows 3 and
        /// 4.
        /// </summary>
        public void CancelConstruction(BuildingConstruction construction) {
            if (construction == null || construction.BuildingData == null) {
                return;
            }

            int length = construction.BuildingData.Length;
            int width = construction.BuildingData.Width;
            Point gridPos = construction.GridPos;

            construction.StopConstruction();
            construction.Recycle();

            for (int i = 0; i < length; i++) {
                for (int j = 0; j < width; j++) {
                    CityTile tile = City.Instance.TileCollection[gridPos.x + j, gridPos.y + i];
                    tileBuildingConstructionMap.Remove(tile);
                }
            }
        }

        /// <summary>
        /// Expects the entity to already hold its new GridPos, Length and Width, with the old
        /// footprint passed in; the parameters come as width then length, while RemoveFromTiles
        /// takes length then width. Old tiles are freed first, so tiles shared by the old and new
        /// footprints end up mapped to the entity again.
        /// </summary>
        public void MoveEntity(CityEntity entity, Point oldGridPos, int oldWidth, int oldLength) {
            if (!entitiesMap.ContainsKey(entity.SaveData.entityInstanceID)) {
                return;
            }

            RemoveFromTiles(oldGridPos, oldLength, oldWidth);

            int length = entity.Length;
            int width = entity.Width;
            Point gridPos = entity.GridPos;

            for (int i = 0; i < length; i++) {
                for (int j = 0; j < width; j++) {
                    CityTile tile = City.Instance.TileCollection[gridPos.x + j, gridPos.y + i];
                    // Any construction under the new footprint is always cancelled. There is no
                    // flag here as there is in AddEntity.
                    BuildingConstruction construction = GetConstructionOnTile(tile);

                    if (construction != null) {
                        CancelConstruction(construction);
                    }

                    tileEntityMap[tile] = entity;
                    tile.UpdateTilesVisuals();
                }
            }

            RCITBuilding reward = entity as RCITBuilding;

            // Removing and then re-adding updates the building's sector membership for its new
            // position.
            if (reward != null) {
                City.Instance.SectorManager.RemoveFromSector(reward);
                City.Instance.SectorManager.AddToSector(reward);
            }

            SaveSystem.Save(SaveType.WorldEntities);
        }

        /// <summary>
        /// Freed tiles are reset to GroundType.Automatic and their visuals refreshed. The entity
        /// itself is not removed from entitiesMap here.
        /// </summary>
        private void RemoveFromTiles(Point gridPos, int length, int width) {
            for (int i = 0; i < length; i++) {
                for (int j = 0; j < width; j++) {
                    CityTile tile = City.Instance.TileCollection[gridPos.x + j, gridPos.y + i];
                    tileEntityMap.Remove(tile);
                    tile.SetGround(GroundType.Automatic);
                    tile.UpdateTilesVisuals();
                }
            }
        }

        #region Entity Loading
        private void LoadRCITBuildings() {
            LoadEntities<RCITBuilding>(SaveData.RCITBuildingSaveDataEnumerator);
        }

        private void LoadLandmarkBuildings() {
            LoadEntities<Landmark>(SaveData.LandmarkSaveDataEnumerator);
        }

        private void LoadDepots() {
            LoadEntities<Depot>(SaveData.DepotSaveDataEnumerator);

            //load line elements after. Make sure all data objects have been loaded before running this; 
            //if you don't then you wont be able to locate connected depots for the train line
            foreach (Depot depot in depots) {
                depot.Load();
            }
        }

        private void LoadParks() {
            LoadEntities<Park>(SaveData.ParkSaveDataEnumaerator);
        }

        /// <summary>
        /// Walks the save-data enumerator, casting each item to EntitySaveData. Because addToSector
        /// is false, loaded RCIT buildings count toward population but are not put into sectors
        /// here.
        /// </summary>
        private void LoadEntities<T>(IEnumerator saveData) where T : CityEntity {
            while (saveData.MoveNext()) {
                CityEntity entity = (CityEntity) CityUtils.CreateLoadedEntity<T>((EntitySaveData) saveData.Current);
                AddEntity(entity, addToSector: false);
            }
        }
        #endregion

        /// <summary>
        /// A duplicate ID logs an error and returns before any index or statistic changes. For
        /// example, an entity at GridPos (10,4) with Length 2 and Width 1 claims tiles (10,4) and
        /// (10,5).
        /// </summary>
        private void AddEntity(CityEntity entity, bool addToSector = true, bool cancelConstruction = true) {
            if (entitiesMap.ContainsKey(entity.SaveData.entityInstanceID)) {
                DebugTools.LogError(string.Format("Entity with ID: {0} added more than once!", entity.SaveData.entityInstanceID));
                return;
            }

            entitiesMap.Add(entity.SaveData.entityInstanceID, entity);

            // Depots are listed and their vehicles counted in city statistics at registration,
            // which includes loading.
            if (entity is Depot) {
                Depot depotEntity = entity as Depot;
                CreateDepotReferences(depotEntity);

                foreach (TransportVehicleData vehicleData in depotEntity.TransportVehicleDatas) {
                    CityManager.CityStats.IncrementVehicleCount(vehicleData);
                }
            }

            for (int i = 0; i < entity.Length; i++) {
                for (int j = 0; j < entity.Width; j++) {
                    CityTile tile = City.Instance.TileCollection[entity.GridPos.x + j, entity.GridPos.y + i];

                    if (cancelConstruction) {
                        BuildingConstruction construction = GetConstructionOnTile(tile);

                        if (construction != null) {
                            CancelConstruction(construction);
                        }
                    }

                    tileEntityMap[tile] = entity;
                    tile.UpdateTilesVisuals();
                }
            }

            RCITBuilding rewardBuilding = entity as RCITBuilding;

            if (rewardBuilding != null) {
                CityManager.CityStats.IncreasePopulation(rewardBuilding.StaticData);

                if (addToSector) {
                    City.Instance.SectorManager.AddToSector(rewardBuilding);
                }
            }

            CityManager.CityStats.IncrementEntityCount(entity);
        }

        private void CreateDepotReferences(Depot depot) {
            depots.Add(depot);
            depotsByType[depot.StaticData.TransportFamily].Add(depot);
        }

        private void RemoveDepotReferences(Depot depot) {
            depotsByType[depot.StaticData.TransportFamily].Remove(depot);
            depots.Remove(depot);
        }

        /// <summary>
        /// Marks every tile in the construction's footprint, replacing any construction already
        /// recorded there. Entity occupancy is not checked.
        /// </summary>
        public void AddConstruction(BuildingConstruction construction) {
            for (int i = 0; i < construction.BuildingData.Length; i++) {
                for (int j = 0; j < construction.BuildingData.Width; j++) {
                    CityTile tile = City.Instance.TileCollection[construction.GridPos.x + j, construction.GridPos.y + i];
                    tileBuildingConstructionMap[tile] = construction;
                }
            }
        }

        /// <summary>
        /// Intended to run after depots are loaded. Each depot's line is indexed on its tiles,
        /// added to sectors, has its depot's path network updated and joins the transport network,
        /// in that order.
        /// </summary>
        public void InitializeTransportLines() {
            List<TransportLine> transportLines = new List<TransportLine>();

            foreach (Depot depot in depots) {
                AddTransportLineToTiles(depot.TransportLine);
                City.Instance.SectorManager.AddTransportLineToSectors(depot.TransportLine);
                depot.UpdatePathNetwork();
                City.Instance.TransportNetworkManager.AddTransportLineToNetwork(depot.TransportLine);
                transportLines.Add(depot.TransportLine);
            }

            // With no lines, ResolvedLines is dispatched directly so its listeners still receive
            // it.
            if (transportLines.Count > 0) {
                TransportLineResolutionSystem.ResolveTransportLines(transportLines);
            } else {
                EventRelay.Dispatch(TransportLineResolutionEvents.ResolvedLines, null);
            }

            TransportLineColorUtils.LoadAllUsedColors(depots);
        }

        /// <summary>
        /// When present, the stored list itself is returned, so a caller's changes alter the map.
        /// Otherwise the caller gets a new empty list that is not stored.
        /// </summary>
        public List<TransportLine> GetTransportLinesForTile(CityTile tile) {
            if (tileTransportLineMap.ContainsKey(tile)) {
                return tileTransportLineMap[tile];
            } else {
                return new List<TransportLine>();
            }
        }

        public void AddTransportLineToTiles(TransportLine transportLine) {
            HashSet<CityTile> tiles = transportLine.GetCityTiles();
            foreach (CityTile tile in tiles) {
                AddTransportLineToTile(transportLine, tile);
            }
        }

        public void RemoveTransportLineFromTiles(TransportLine transportLine) {
            foreach (CityTile tile in transportLine.GetCityTiles()) {
                RemoveTransportLineForTile(transportLine, tile);
            }
        }

        /// <summary>
        /// Creates the tile's list on first use and skips lines already present, so adding the same
        /// line twice leaves one entry.
        /// </summary>
        public void AddTransportLineToTile(TransportLine transportLine, CityTile tile) {
            if (!tileTransportLineMap.ContainsKey(tile)) {
                tileTransportLineMap.Add(tile, new List<TransportLine>());
            }

            if (!tileTransportLineMap[tile].Contains(transportLine)) {
                tileTransportLineMap[tile].Add(transportLine);
            }
        }

        /// <summary>
        /// Expects the tile to already have an entry. Indexing a tile that was never added throws
        /// KeyNotFoundException.
        /// </summary>
        public void RemoveTransportLineForTile(TransportLine transportLine, CityTile tile) {
            tileTransportLineMap[tile].Remove(transportLine);
        }
    }
}
