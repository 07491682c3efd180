/*
 * Groups buildings into sectors of touching buildings of the same type and keeps the links around
 * them: a building-to-sector map, a sector-to-transport-line map, sorted per-type sector
 * collections held in the save component, and pooled highlight visuals. AddToSector puts a new
 * building into one neighbouring sector, merges several neighbours into one sector, or creates a
 * new sector. RemoveFromSector detaches a building and rebuilds what is left by adding each
 * remaining building again. Both then save and resolve the nearby transport lines. Relay events
 * drive complementary panels, depot highlights, re-sorting and challenge rewards. Initialize looks
 * up saved building IDs in the city's entity collection, so that collection must already be
 * filled; InitializeChallengeSectors reads the sectors that Initialize fills.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.Highlight;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects.ColorCodes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Sector;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Comparers;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Particles;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors {
    /// <summary>
    /// Receives relay events as an observer and hands its sector data to the save system through
    /// its save component.
    /// </summary>
    public class SectorManager : IEventObserver, ISerializedModule<BaseSaveComponent> {
        /// <summary>
        /// Starting capacity for both the highlight map and the highlight pool; both can grow past
        /// it.
        /// </summary>
        private const int INITIAL_HIGHLIGHT_COLLECTION_SIZE = 3;
        /// <summary>
        /// Reward bundle that is awarded in HandleEvent when a ChallengeSectorResolved event
        /// arrives with a sector.
        /// </summary>
        private const int SECTOR_EXPANSION_REWARD_BUNDLE_ID = 41;

        /// <summary>
        /// Set by SelectSector and cleared by DeselectSector. ClearAllHighlights(false) keeps this
        /// sector's highlight.
        /// </summary>
        public Sector SelectedSector { get; private set; }

        /// <summary>
        /// Because of the as cast, this is null if the component holds another data type;
        /// Initialize reads it without a null check.
        /// </summary>
        public SectorManagerSaveData SaveData => saveComponent.SaveData as SectorManagerSaveData;
        BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent => saveComponent;

        /// <summary>
        /// Holds one sorted collection for each of the four building types added by
        /// SetupSectorDictionary, ordered by Sector.SectorComparer. The order matters to
        /// UpdateChallengeSectorForType, which walks each collection from the end.
        /// </summary>
        public Dictionary<BuildingTypeEnum, SortedCollection<Sector>> Sectors => saveComponent.Sectors;

        /// <summary>
        /// Maps each building to its one sector. Dictionary.Add throws on a duplicate key, so a
        /// building must be unmapped before it is added to a sector again.
        /// </summary>
        private readonly Dictionary<RCITBuilding, Sector> entitySectorMap;
        /// <summary>
        /// AddTransportLineToSector keeps each list free of duplicates. Removing a line can leave
        /// an empty list behind.
        /// </summary>
        private readonly Dictionary<Sector, List<TransportLine>> sectorTransportLineMap;

        /// <summary>
        /// Counts the sectors of each type that are flagged as challenges;
        /// UpdateChallengeSectorForType stops promoting at the limit for that type.
        /// </summary>
        private Dictionary<BuildingTypeEnum, int> activeChallengeSectors;

        /// <summary>
        /// One pooled highlight per sector; the highlight goes back to the pool through Recycle in
        /// ClearHighlight and ClearAllHighlights.
        /// </summary>
        private readonly Dictionary<Sector, SectorHighlight> sectorHighlightMap;
        private Pool<SectorHighlight> highlightPool;
        /// <summary>
        /// The same array is passed to Register in the constructor and to Unregister in Destroy, so
        /// both cover the same event types.
        /// </summary>
        private readonly Type[] relayEventTypes =
        {
            typeof(SectorEvent),
            typeof(TransportLineEvent),
            typeof(CityEvent),
        };

        /// <summary>
        /// Decides whether DeselectSector shows or hides the challenge hints after a selection
        /// ends.
        /// </summary>
        private bool hintsEnabled;
        private SectorManagerSaveComponent saveComponent;

        /// <summary>
        /// Creates the save component first, because SetupSectorDictionary writes into the Sectors
        /// that the component owns. Registration with the relay comes last, after every collection
        /// exists.
        /// </summary>
        public SectorManager() {
            saveComponent = new SectorManagerSaveComponent();
            SetupSectorDictionary();
            activeChallengeSectors = new Dictionary<BuildingTypeEnum, int>(new BuildingTypeComparer());
            sectorHighlightMap = new Dictionary<Sector, SectorHighlight>(INITIAL_HIGHLIGHT_COLLECTION_SIZE);
            highlightPool = new Pool<SectorHighlight>(INITIAL_HIGHLIGHT_COLLECTION_SIZE);
            entitySectorMap = new Dictionary<RCITBuilding, Sector>();
            sectorTransportLineMap = new Dictionary<Sector, List<TransportLine>>();

            EventRelay.Register(this, relayEventTypes);
        }

        /// <summary>
        /// The meaning of data depends on the event: a ResourceTypeEnum for ShowComplementary, a
        /// Depot for DepotLineUpdated, and a Sector for the CityEvent cases.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data) {
            switch (gameEvent) {
                case SectorEvent sectorEvent:
                    switch (sectorEvent) {
                        case SectorEvent.ShowComplementary:
                            // Unboxing throws an InvalidCastException if data is not a
                            // ResourceTypeEnum.
                            ResourceTypeEnum resourceStillNeeded = (ResourceTypeEnum)data;
                            ShowComplementarySectors(resourceStillNeeded);
                            break;
                        case SectorEvent.HideComplementary:
                            DeselectComplementarySectors();
                            break;
                    }

                    break;
                case TransportLineEvent transportLineEvent:
                    switch (transportLineEvent) {
                        case TransportLineEvent.DepotLineUpdated:
                            // Passing false keeps the selected sector's highlight. The depot's
                            // connected sectors are then highlighted in the line's color.
                            ClearAllHighlights(false);
                            HighlightConnectedSectors(data as Depot);
                            break;
                        case TransportLineEvent.LineEditComplete:
                            ClearAllHighlights(false);
                            break;
                    }

                    break;

                case CityEvent cityEvent:
                    // This is null when data is not a Sector, and each case checks for that.
                    Sector changedSector = data as Sector;
                    switch (cityEvent) {
                        case CityEvent.SectorHasChanged:
                            if (changedSector != null) {
                                // A changed sector can move in the comparer's order, so its
                                // collection is sorted again before challenge slots are checked.
                                Sectors[changedSector.BuildingTypeInSector].Sort();
                            }

                            // Runs even when no sector was passed, so open challenge slots are
                            // refilled after any sector change.
                            CheckChallengeSectorStatus();
                            break;
                        case CityEvent.ChallengeSectorResolved:
                            if (changedSector != null) {
                                RewardsSystem.RewardsSystem.AwardRewardBundle(SECTOR_EXPANSION_REWARD_BUNDLE_ID, true);
                                // The bounds grow to take in the mesh renderer bounds of each
                                // building, giving the particle effect an area that spans the
                                // sector.
                                Bounds bounds = new Bounds();
                                foreach (var building in changedSector.Buildings) {
                                    MeshRenderer rend = building.GetComponentInChildren<MeshRenderer>();
                                    if (rend != null) {
                                        bounds.Encapsulate(rend.bounds);
                                    }
                                }

                                ParticleManager.Play(ParticleType.Coins3dAward, changedSector.SectorCenterPoint, bounds);
                                // Clearing the flag and decreasing the count frees a slot.
                                // CheckChallengeSectorStatus may then promote another sector to
                                // fill it.
                                changedSector.SetChallengeSectorStatus(false);
                                activeChallengeSectors[changedSector.BuildingTypeInSector]--;
                                CheckChallengeSectorStatus();
                            }

                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Dictionary.Add throws if a key already exists, which is why Initialize clears Sectors
        /// before calling this.
        /// </summary>
        public void SetupSectorDictionary() {
            Sectors.Add(BuildingTypeEnum.Residential, new SortedCollection<Sector>(new Sector.SectorComparer()));
            Sectors.Add(BuildingTypeEnum.Commercial, new SortedCollection<Sector>(new Sector.SectorComparer()));
            Sectors.Add(BuildingTypeEnum.Industrial, new SortedCollection<Sector>(new Sector.SectorComparer()));
            Sectors.Add(BuildingTypeEnum.Touristic, new SortedCollection<Sector>(new Sector.SectorComparer()));
        }

        /// <summary>
        /// Rebuilds sectors from save data. Saved IDs that don't resolve to an RCITBuilding are
        /// skipped. The sector's type is taken from the last building found, so a sector with no
        /// buildings found falls back to Residential.
        /// </summary>
        public void Initialize() {
            Sectors.Clear();
            SetupSectorDictionary();
            foreach (SectorSaveData sectorSave in SaveData.Sectors) {
                var newSector = new Sector();
                List<RCITBuilding> buildings = new List<RCITBuilding>();
                BuildingTypeEnum type = BuildingTypeEnum.Residential;
                foreach (int buildingID in sectorSave.Buildings) {
                    RCITBuilding building = BaseSingleton<City>.Instance.EntityCollection.GetEntity(buildingID) as RCITBuilding;
                    if (building != null) {
                        buildings.Add(building);
                        // Add throws if the building is already mapped, so a saved building ID may
                        // appear in only one saved sector.
                        entitySectorMap.Add(building, newSector);
                        type = building.StaticData.BuildingType;
                    }
                }

                newSector.Load(sectorSave, buildings);
                Sectors[type].Add(newSector);
            }
        }

        /// <summary>
        /// Resets every type's count to zero, then fills the open slots for each type in turn.
        /// </summary>
        public void InitializeChallengeSectors() {
            activeChallengeSectors.Clear();
            activeChallengeSectors.Add(BuildingTypeEnum.Commercial, 0);
            activeChallengeSectors.Add(BuildingTypeEnum.Industrial, 0);
            activeChallengeSectors.Add(BuildingTypeEnum.Residential, 0);
            activeChallengeSectors.Add(BuildingTypeEnum.Touristic, 0);

            UpdateChallengeSectorForType(BuildingTypeEnum.Commercial);
            UpdateChallengeSectorForType(BuildingTypeEnum.Industrial);
            UpdateChallengeSectorForType(BuildingTypeEnum.Residential);
            UpdateChallengeSectorForType(BuildingTypeEnum.Touristic);
        }

        /// <summary>
        /// Unregisters from the relay, destroys the pool and its highlights, and disposes the save
        /// component. The pool is set to null so a second call skips destroying it.
        /// </summary>
        public void Destroy() {
            EventRelay.Unregister(this, relayEventTypes);
            if (highlightPool != null) {
                highlightPool.Destroy(true);
                highlightPool = null;
            }

            saveComponent.Dispose();
        }

        /// <summary>
        /// For a known sector this returns the live list. For an unknown sector it returns a new
        /// empty list that is not stored, so adding to it changes nothing.
        /// </summary>
        public List<TransportLine> GetTransportLinesForSector(Sector sector) {
            return sectorTransportLineMap.ContainsKey(sector) ? sectorTransportLineMap[sector] : new List<TransportLine>();
        }

        /// <summary>
        /// Each add goes through the sector manager held by the City singleton, not through this
        /// instance directly.
        /// </summary>
        public void AddTransportLineToSectors(TransportLine transportLine) {
            foreach (var sector in transportLine.AdjacentSectors) {
                BaseSingleton<City>.Instance.SectorManager.AddTransportLineToSector(transportLine, sector);
            }
        }

        public void RemoveTransportLineFromSectors(TransportLine transportLine) {
            foreach (var sector in transportLine.AdjacentSectors) {
                RemoveTransportLineForSector(sector, transportLine);
            }
        }

        /// <summary>
        /// Creates the sector's list the first time it is needed and ignores a line that is already
        /// in it.
        /// </summary>
        public void AddTransportLineToSector(TransportLine transportLine, Sector sector) {
            if (!sectorTransportLineMap.ContainsKey(sector)) {
                sectorTransportLineMap.Add(sector, new List<TransportLine>());
            }

            if (!sectorTransportLineMap[sector].Contains(transportLine)) {
                sectorTransportLineMap[sector].Add(transportLine);
            }
        }

        public void RemoveTransportLineForSector(Sector sector, TransportLine transportLine) {
            if (sectorTransportLineMap.ContainsKey(sector)) {
                sectorTransportLineMap[sector].Remove(transportLine);
            }
        }

        public void EnableHints() {
            hintsEnabled = true;
            ShowSectorsHints();
        }

        public void DisableHints() {
            hintsEnabled = false;
            HideSectorsHints();
        }

        /// <summary>
        /// Returns null when the building is not in any sector.
        /// </summary>
        public Sector GetSectorForBuilding(RCITBuilding building) {
            entitySectorMap.TryGetValue(building, out var sector);
            return sector;
        }

        /// <summary>
        /// Deselecting first clears the previous selection's highlight. The camera centres on the
        /// first building if the sector has one. The sector must not be null.
        /// </summary>
        public void SelectSector(Sector sector) {
            DeselectSector();
            HideSectorsHints();
            SelectedSector = sector;
            SelectedSector.SectorVisuals.ShowFullResourcePanel();
            HighlightSector(SelectedSector);
            var enumerator = sector.BuildingEnumerator;
            if (enumerator.MoveNext()) {
                CityManager.CityCamera.CenterCameraOnObject(enumerator.Current.gameObject, BaseSingleton<GameDatabase>.Instance.CameraSettings.SelectedBuildingZoomIn);
            }
        }

        /// <summary>
        /// Gives the old selection back its challenge hint and removes its highlight. Then all
        /// hints are shown or hidden according to hintsEnabled.
        /// </summary>
        public void DeselectSector() {
            if (SelectedSector != null) {
                SelectedSector.SectorVisuals.ShowHintsIfChallenge();
                ClearHighlight(SelectedSector);
                SelectedSector = null;
            }

            if (hintsEnabled) {
                ShowSectorsHints();
            } else {
                HideSectorsHints();
            }
        }

        public void HighlightSector(Sector sector) {
            // Takes a highlight from the pool and stores it under the sector, replacing any entry
            // that is already there.
            var highlight = highlightPool.Acquire();
            highlight.SetSector(sector);
            sectorHighlightMap[sector] = highlight;
        }

        public void HighlightSector(Sector sector, Color color) {
            HighlightSector(sector);
            sectorHighlightMap[sector].SetColor(color);
        }

        public void ClearHighlight(Sector sector) {
            if (sectorHighlightMap.ContainsKey(sector)) {
                sectorHighlightMap[sector].Recycle();
                sectorHighlightMap.Remove(sector);
            }
        }

        /// <summary>
        /// Recycles every highlight, or every one except the selected sector's when
        /// includeSelectedSector is false. The map is cleared and the kept highlight is stored
        /// again. For example, with sectors A (selected) and B highlighted, calling with false
        /// recycles B and leaves only A.
        /// </summary>
        public void ClearAllHighlights(bool includeSelectedSector = true) {
            SectorHighlight keptHighlight = null;
            foreach (var keyValuePair in sectorHighlightMap) {
                if (keyValuePair.Key != SelectedSector || includeSelectedSector) {
                    keyValuePair.Value.Recycle();
                } else {
                    keptHighlight = keyValuePair.Value;
                }
            }

            sectorHighlightMap.Clear();
            if (keptHighlight != null) {
                sectorHighlightMap[SelectedSector] = keptHighlight;
            }
        }

        /// <summary>
        /// Finds the distinct sectors of neighbouring buildings with the same type that still have
        /// room. For example, with a MaxSectorSize of 10, a neighbouring sector of size 8 and a
        /// building of 3 tiles gives 11, so that sector is left out. Two or more candidates are
        /// merged, one candidate is joined, and none creates a new sector.
        /// </summary>
        public void AddToSector(RCITBuilding entity) {
            List<CityTile> neighbours = entity.GetNeighbours();

            List<Sector> neighbouringSectors = new List<Sector>();
            foreach (CityTile neighbourTile in neighbours) {
                CityEntity neighbour = BaseSingleton<City>.Instance.EntityCollection.GetEntityOnTile(neighbourTile);
                if (neighbour is RCITBuilding neighbourBuilding && neighbourBuilding.StaticData.BuildingType == entity.StaticData.BuildingType) {
                    Sector sectorForBuilding = GetSectorForBuilding(neighbourBuilding);
                    if (sectorForBuilding != null && !neighbouringSectors.Contains(sectorForBuilding) && sectorForBuilding.Size + entity.TileCount <= CityManager.CitySettings.MaxSectorSize) {
                        neighbouringSectors.Add(sectorForBuilding);
                    }
                }
            }

            if (neighbouringSectors.Count > 1) {
                MergeSectors(neighbouringSectors, entity);
            } else if (neighbouringSectors.Count == 1) {
                AddToSector(entity, neighbouringSectors[0]);
            } else {
                CreateSector(entity);
            }

            // Saving happens after the grouping has changed.
            SaveSystem.Save(SaveType.Sectors);
            // Each of the three branches records the building in entitySectorMap, so this lookup
            // finds the sector the building ended up in.
            Sector newSector = GetSectorForBuilding(entity);
            if (newSector != null) {
                List<TransportLine> adjacentTransportLines = GetTransportLinesForSector(newSector);
                // The transport lines next to that sector are resolved again, since the sector now
                // holds more buildings.
                TransportLineResolutionSystem.ResolveTransportLines(adjacentTransportLines);
            }
        }

        /// <summary>
        /// Buildings that are not in any sector are ignored.
        /// </summary>
        public void RemoveFromSector(RCITBuilding building) {
            //Get the sector
            Sector sector = GetSectorForBuilding(building);
            if (sector == null) {
                return;
            }

            // The line list is taken before removal so that the lines next to the old sector are
            // still resolved afterwards.
            List<TransportLine> transportLinesForSector = GetTransportLinesForSector(sector);
            RemoveFromSectorInternal(sector, building);
            // This is false when removing the building emptied the sector and DestroySector took
            // it out. Otherwise the remaining buildings are regrouped, because removing one
            // building can leave the others no longer touching.
            if (Sectors[building.StaticData.BuildingType].Contains(sector)) {
                ReconstructSector(sector);
            }

            TransportLineResolutionSystem.ResolveTransportLines(transportLinesForSector);
            SaveSystem.Save(SaveType.Sectors);
        }

        public void ShowComplementarySectors(ResourceTypeEnum resource) {
            // SelectedSector must be set when this is called.
            Dictionary<ResourceTypeEnum, Sector.TransferWay> selectedSectorResourcesTransferWay = SelectedSector.GetResourcesTransferWay();
            if (!selectedSectorResourcesTransferWay.ContainsKey(resource)) {
                DebugTools.LogError($"Error: showing complementary for good {resource.ToString()}, but the selected sector doesn't have it.");
            }

            foreach (KeyValuePair<BuildingTypeEnum, SortedCollection<Sector>> sectorPair in Sectors) {
                foreach (Sector sector in sectorPair.Value) {
                    // Every sector of every type, including the selected one, shows its panel
                    // using the selected sector's transfer way for this resource.
                    sector.ShowComplementaryPanel(resource, selectedSectorResourcesTransferWay[resource]);
                }
            }
        }

        public void DeselectComplementarySectors() {
            foreach (KeyValuePair<BuildingTypeEnum, SortedCollection<Sector>> sectorPair in Sectors) {
                foreach (Sector sector in sectorPair.Value) {
                    if (sector == SelectedSector) {
                        continue;
                    }

                    // The selected sector is skipped, so its panel stays visible.
                    sector.HidePanel();
                }
            }
        }

        private void ShowSectorsHints() {
            foreach (KeyValuePair<BuildingTypeEnum, SortedCollection<Sector>> sectorPair in Sectors) {
                foreach (Sector sector in sectorPair.Value) {
                    sector.SectorVisuals.ShowHintsIfChallenge();
                }
            }
        }

        private void HideSectorsHints() {
            foreach (KeyValuePair<BuildingTypeEnum, SortedCollection<Sector>> sectorPair in Sectors) {
                foreach (Sector sector in sectorPair.Value) {
                    sector.SectorVisuals.HideResourcePanels();
                }
            }
        }

        /// <summary>
        /// If the sector is now empty it is destroyed. The building is then unmapped in either
        /// case.
        /// </summary>
        private void RemoveFromSectorInternal(Sector sector, RCITBuilding building) {
            sector.RemoveBuilding(building);
            if (sector.IsEmpty) {
                DestroySector(sector);
            }

            entitySectorMap.Remove(building);
        }

        private void ReconstructSector(Sector sector) {
            // A copy is needed because RemoveFromSectorInternal changes sector.Buildings while
            // this loop runs. Removing the last building destroys the sector.
            List<RCITBuilding> buildingsToReAdd = new List<RCITBuilding>(sector.Buildings);
            foreach (RCITBuilding building in buildingsToReAdd) {
                RemoveFromSectorInternal(sector, building);
            }

            foreach (RCITBuilding building in buildingsToReAdd) {
                // Each building goes through the public AddToSector, so touching buildings group
                // again. This saves and resolves transport lines once for each building.
                AddToSector(building);
            }
        }

        /// <summary>
        /// Registers the sector with its type collection and maps the building to it. The transport
        /// lines on the tiles next to the sector are then linked to it in both directions.
        /// </summary>
        private Sector CreateSector(RCITBuilding entity) {
            Sector newSector = new Sector();
            Sectors[entity.StaticData.BuildingType].Add(newSector);
            newSector.AddBuilding(entity);
            entitySectorMap.Add(entity, newSector);
            List<CityTile> neighbours = newSector.GetSectorTilesNeighbors();
            foreach (var neighbouringTile in neighbours) {
                List<TransportLine> transportLines = BaseSingleton<City>.Instance.EntityCollection.GetTransportLinesForTile(neighbouringTile);
                if (transportLines == null) {
                    continue;
                }

                foreach (TransportLine lineOnTile in transportLines) {
                    AddTransportLineToSector(lineOnTile, newSector);
                    lineOnTile.AdjacentSectors.Add(newSector);
                }
            }

            // The event makes HandleEvent sort again and check the challenge slots.
            EventRelay.Dispatch(CityEvent.SectorHasChanged, newSector);
            return newSector;
        }

        /// <summary>
        /// Joins an existing sector and refreshes the sector's highlight if it has one.
        /// </summary>
        private void AddToSector(RCITBuilding entity, Sector sector) {
            sector.AddBuilding(entity);
            entitySectorMap.Add(entity, sector);
            UpdateIfHighlighted(sector);
        }

        /// <summary>
        /// Builds a new sector around the entity and moves every building and transport line from
        /// the old sectors into it, replacing each old sector in the lines' AdjacentSectors. If an
        /// old sector was selected, the selection is dropped and then made again through
        /// SelectionManager at the end.
        /// </summary>
        private void MergeSectors(List<Sector> mergingSectors, RCITBuilding entity) {
            //Many sectors merging into one new
            bool selectionChanged = false;
            Sector mergedSector = CreateSector(entity);
            foreach (var sector in mergingSectors) {
                foreach (var building in sector.Buildings) {
                    mergedSector.AddBuilding(building);
                }

                if (sector == SelectedSector) {
                    selectionChanged = true;
                    DeselectSector();
                }

                foreach (TransportLine line in GetTransportLinesForSector(sector)) {
                    AddTransportLineToSector(line, mergedSector);
                    line.AdjacentSectors.Remove(sector);
                    if (!line.AdjacentSectors.Contains(mergedSector)) {
                        line.AdjacentSectors.Add(mergedSector);
                    }
                }

                // The line entry is removed before the old sector is destroyed.
                sectorTransportLineMap.Remove(sector);
                DestroySector(sector);
            }

            // DestroySector unmapped the moved buildings, so they are mapped to the merged sector
            // here. The entity was already mapped by CreateSector, which is why ContainsKey skips
            // it.
            foreach (var building in mergedSector.Buildings) {
                if (building != null && !entitySectorMap.ContainsKey(building)) {
                    entitySectorMap.Add(building, mergedSector);
                }
            }

            if (selectionChanged) {
                BaseSingleton<City>.Instance.SelectionManager.SelectRCITAndSector();
            }
        }

        /// <summary>
        /// Unmaps the sector's buildings and, if it was a challenge sector, frees its slot and
        /// tries to fill that slot. It then removes the sector from its collection, destroys it and
        /// raises SectorHasChanged.
        /// </summary>
        private void DestroySector(Sector sector) {
            foreach (var building in sector.Buildings) {
                if (building != null) {
                    entitySectorMap.Remove(building);
                }
            }

            if (sector.IsChallengeSector) {
                activeChallengeSectors[sector.BuildingTypeInSector]--;
                UpdateChallengeSectorForType(sector.BuildingTypeInSector);
            }

            Sectors[sector.BuildingTypeInSector].Remove(sector);
            sector.Destroy();
            EventRelay.Dispatch(CityEvent.SectorHasChanged, sector);
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are left out of builds that
        /// don't define DEV.
        /// </summary>
        [Conditional("DEV")]
        public void ClearSectors() {
            // Only sectors that still have a mapped building get their challenge flag cleared.
            foreach (Sector sector in entitySectorMap.Values) {
                if (sector.IsChallengeSector) {
                    sector.SetChallengeSectorStatus(false);
                }
            }

            entitySectorMap.Clear();
            sectorTransportLineMap.Clear();
            activeChallengeSectors[BuildingTypeEnum.Residential] = 0;
            activeChallengeSectors[BuildingTypeEnum.Commercial] = 0;
            activeChallengeSectors[BuildingTypeEnum.Industrial] = 0;
            activeChallengeSectors[BuildingTypeEnum.Touristic] = 0;
            Sectors[BuildingTypeEnum.Residential].Clear();
            Sectors[BuildingTypeEnum.Commercial].Clear();
            Sectors[BuildingTypeEnum.Industrial].Clear();
            Sectors[BuildingTypeEnum.Touristic].Clear();
        }

        private void HighlightConnectedSectors(Depot depot) {
            foreach (Sector sector in depot.TransportLine.AdjacentSectors) {
                // Only sectors that share at least one resource type with what the depot can carry
                // are highlighted, in the depot's line color.
                if (sector.AllResourceTypesInSector.Intersect(depot.StaticData.ResourcesItCanCarry).Any()) {
                    HighlightSector(sector, LoadedData.GetLineColor(depot.SaveData.ColorCode));
                }
            }
        }

        private void UpdateIfHighlighted(Sector sector) {
            if (sectorHighlightMap.ContainsKey(sector)) {
                sectorHighlightMap[sector].UpdateHighlight();
            }
        }

        /// <summary>
        /// Scans every sector of every type, so the cost grows with the total number of sectors.
        /// </summary>
        public List<Sector> FindAllSectorsWithUnmetNeeds() {
            List<Sector> results = new List<Sector>();
            foreach (KeyValuePair<BuildingTypeEnum, SortedCollection<Sector>> sectorPair in Sectors) {
                foreach (Sector sector in sectorPair.Value) {
                    if (sector.HasUnmetNeeds()) {
                        results.Add(sector);
                    }
                }
            }

            return results;
        }

        private void CheckChallengeSectorStatus() {
            foreach (KeyValuePair<BuildingTypeEnum, SortedCollection<Sector>> sectorPair in Sectors) {
                UpdateChallengeSectorForType(sectorPair.Key);
            }
        }

        /// <summary>
        /// Walks the sorted collection from the last item to the first and flags sectors that
        /// consume or produce resources until the type's count reaches its limit. For example, with
        /// a limit of 2, an active count of 1 and five sectors, it checks index 4, then 3, and so
        /// on, and stops after one promotion. A limit of 0 stops the loop at once.
        /// </summary>
        public void UpdateChallengeSectorForType(BuildingTypeEnum type) {
            int maxOfThisType = GetNumberOfSectorsByType(type);
            for (int i = Sectors[type].Count - 1; i >= 0; i--) {
                if (activeChallengeSectors[type] >= maxOfThisType) {
                    break;
                }

                Sector sector = Sectors[type][i];
                if (sector == null || sector.IsChallengeSector) {
                    continue;
                }

                if (sector.HasConsumedResources(null) || sector.HasProducedResources(null)) {
                    sector.SetChallengeSectorStatus(true);
                    activeChallengeSectors[type]++;
                }
            }
        }

        /// <summary>
        /// Building types not listed in the switch get a limit of 0, so they never gain challenge
        /// sectors.
        /// </summary>
        private int GetNumberOfSectorsByType(BuildingTypeEnum type) {
            int maxOfThisType = 0;
            switch (type) {
                case BuildingTypeEnum.Commercial:
                    maxOfThisType = CityManager.CitySettings.NumberOfCommercialSectors;
                    break;
                case BuildingTypeEnum.Industrial:
                    maxOfThisType = CityManager.CitySettings.NumberOfIndustrialSectors;
                    break;
                case BuildingTypeEnum.Residential:
                    maxOfThisType = CityManager.CitySettings.NumberOfResidentialSectors;
                    break;
                case BuildingTypeEnum.Touristic:
                    maxOfThisType = CityManager.CitySettings.NumberOfTouristicSectors;
                    break;
            }

            return maxOfThisType;
        }
    }
}
