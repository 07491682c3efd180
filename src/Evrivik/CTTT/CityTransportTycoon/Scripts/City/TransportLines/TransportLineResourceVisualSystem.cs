/*
 * Works out which city sectors matter to one depot's transport line and shows a pooled marker over
 * each. FindAllMatchingSectors collects every sector holding a resource the depot can carry, and
 * FindAllSectorsConnectedToDepot collects those with a building beside the line's tiles.
 * UpdateAndDisplayResourceVisuals then gives each matching sector one visual, white unless the
 * sector is connected, in which case it takes the depot's line colour. AssignDepot has to run
 * before SetupSectorVisuals and the update, because all three read the depot's carry list.
 * EndDisplay returns the visuals to the pool and empties the sector sets.
 */
using System.Linq;
using UnityEngine;
using Evrivik.Core.Singleton;
using System.Collections.Generic;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public class TransportLineResourceVisualSystem
    {
        private const int INITIAL_POOL_SIZE = 10;
        /// <summary>
        /// Every sector in the city with at least one resource the depot can carry. This set is
        /// only added to during setup and is emptied in EndDisplay, so calling setup again without
        /// EndDisplay adds to it rather than replacing it.
        /// </summary>
        private HashSet<Sector> matchingResourceSectors;
        /// <summary>
        /// Sectors with a building next to a line tile and a resource the depot can carry. It is
        /// rebuilt on each setup and only decides which colour a visual gets.
        /// </summary>
        private HashSet<Sector> connectedSectors;

        private Depot depot;
        private UPool.Pool<TransportLineResourceVisual> transportLineVisuals;

        /// <summary>
        /// A sector is in this map once its visual has been acquired and set up, so later updates
        /// only recolour that visual.
        /// </summary>
        private Dictionary<Sector, TransportLineResourceVisual> activeTransportLineVisuals;

        public TransportLineResourceVisualSystem()
        {
            matchingResourceSectors = new HashSet<Sector>();
            connectedSectors = new HashSet<Sector>();
            activeTransportLineVisuals = new Dictionary<Sector, TransportLineResourceVisual>();

            // The prefab comes from a Resources path held in loaded data, and the pool starts with
            // 10 instances of it.
            TransportLineResourceVisual visualPrefab =
                Resources.Load<TransportLineResourceVisual>(ResourceReference.LoadedData
                    .TransportLineResourcePrefabPath);
            transportLineVisuals = new UPool.Pool<TransportLineResourceVisual>(INITIAL_POOL_SIZE,
                visualPrefab.gameObject, null, false);
        }

        public void Dispose()
        {
            // Visuals still on display go back to the pool before the pool itself is destroyed.
            EndDisplay();
            transportLineVisuals.Destroy(true);
        }

        public void AssignDepot(Depot depot)
        {
            this.depot = depot;
        }

        /// <summary>
        /// The depot must already be assigned, since both searches filter by its carry list.
        /// </summary>
        public void SetupSectorVisuals(HashSet<CityTile> connectedTiles)
        {
            FindAllMatchingSectors();
            FindAllSectorsConnectedToDepot(connectedTiles);
        }

        public void UpdateAndDisplayResourceVisuals()
        {
            List<ResourceTypeEnum> sectorResourcesIt = new List<ResourceTypeEnum>();
            List<ResourceTypeEnum> sectorResourcesNeeded = new List<ResourceTypeEnum>();

            foreach (Sector sector in matchingResourceSectors)
            {
                TransportLineResourceVisual visual = null;

                // Only a sector seen for the first time acquires and sets up a visual. Its goods
                // lists are built once here and are not refreshed on later calls.
                if (!activeTransportLineVisuals.TryGetValue(sector, out visual))
                {
                    visual = transportLineVisuals.Acquire();
                    
                    // Produced and consumed goods are each narrowed to what the depot can carry.
                    // Intersect also drops repeats, so the visual is given each resource only
                    // once.
                    sectorResourcesIt.Clear();
                    sectorResourcesIt.AddRange(sector.ProducedGoods.Keys);
                    sectorResourcesIt = sectorResourcesIt.Intersect(depot.StaticData.ResourcesItCanCarry).ToList();
                    
                    sectorResourcesNeeded.Clear();
                    sectorResourcesNeeded.AddRange(sector.ConsumedGoods.Keys);
                    sectorResourcesNeeded = sectorResourcesNeeded.Intersect(depot.StaticData.ResourcesItCanCarry).ToList();

                    visual.Setup(sectorResourcesIt, sectorResourcesNeeded, sector.PanelCenterPoint);
                    activeTransportLineVisuals.Add(sector, visual);
                }
                
                // A sector next to the line takes the colour looked up from the depot's saved
                // colour code. Every other matching sector stays white.
                Color colourToUse = Color.white;

                if (connectedSectors.Contains(sector))
                {
                    var colour = depot.SaveData.ColorCode;
                    colourToUse = ColorCodes.LoadedData.GetLineColor(colour);
                }

                visual.UpdateColour(colourToUse);
            }
        }

        public void EndDisplay()
        {
            // Every visual is recycled before the map is cleared, so none is left acquired without
            // an entry.
            foreach (KeyValuePair<Sector, TransportLineResourceVisual> kvp in activeTransportLineVisuals)
            {
                kvp.Value.Recycle();
            }
            
            matchingResourceSectors.Clear();
            activeTransportLineVisuals.Clear();
            connectedSectors.Clear();
        }

        private void FindAllMatchingSectors()
        {
            var allSectors = City.Instance.SectorManager.Sectors;

            foreach (var kvp in allSectors)
            {
                var sectors = kvp.Value;

                for (int i = 0; i < sectors.Count; i++)
                {
                    Sector sector = sectors[i];
                    // A sector counts as matching when it shares any resource type with the depot.
                    // For example, a depot carrying {Wood, Coal} matches a sector with {Coal,
                    // Food}.
                    bool sectorHasMatchingResource = sector.AllResourceTypesInSector.Intersect(depot.StaticData.ResourcesItCanCarry).Any();

                    if (sectorHasMatchingResource && !matchingResourceSectors.Contains(sector))
                    {
                        matchingResourceSectors.Add(sector);
                    }
                }
            }
        }

        private void FindAllSectorsConnectedToDepot(HashSet<CityTile> connectedTiles)
        {
            // Unlike the matching set, this set is cleared on every call.
            connectedSectors.Clear();

            foreach (CityTile cityTile in connectedTiles)
            {
                // A sector counts as connected when an RCIT building of that sector stands on a
                // neighbour of any line tile. Entities standing on the line tiles themselves are
                // not examined.
                var neighbourTiles = cityTile.GetNeighbours();

                foreach (CityTile neighbourTile in neighbourTiles)
                {
                    var tileEntity = City.Instance.EntityCollection.GetEntityOnTile(neighbourTile);
                    RCITBuilding rcitBuilding = tileEntity as RCITBuilding;

                    if (rcitBuilding != null)
                    {
                        var sector = City.Instance.SectorManager.GetSectorForBuilding(rcitBuilding);
                    
                        if (sector != null)
                        {
                            bool sectorHasMatchingResource = sector.AllResourceTypesInSector.Intersect(depot.StaticData.ResourcesItCanCarry).Any();

                            if (sectorHasMatchingResource && !connectedSectors.Contains(sector))
                            {
                                connectedSectors.Add(sector);
                            }
                        }
                    }
                }
            }
        }
    }
}
