/*
 * Tracks a group of buildings of one building type as a sector, with the resources the sector
 * still has to send out (ProducedGoods) and still needs to receive (ConsumedGoods). Adding or
 * removing a building updates these totals and the info-panel anchor, then dispatches
 * SectorHasChanged. Transport calls such as ProduceGoods, ConsumeGoods and the refunds change the
 * totals and then run OnNeedsUpdated, which plays effects and dispatches events once no positive
 * amount is left on either side. A SectorVisuals instance owned by the sector handles all display
 * work and is disposed with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Sector;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors
{
    public class Sector : IDisposable, IComparable<Sector>
    {
        /// <summary>
        /// Auto counts as neither direction, and SingleResourceBubble.SetValue logs an error for
        /// it.
        /// </summary>
        public enum TransferWay
        {
            Auto,
            Consume,
            Produce
        }

        /// <summary>
        /// Per-type amounts the sector still has to send out: a value above zero is outstanding,
        /// and zero or below counts as met.
        /// </summary>
        public Dictionary<ResourceTypeEnum, int> ProducedGoods
        {
            get;
            private set;
        }

        /// <summary>
        /// Per-type amounts the sector still has to receive, read the same way as ProducedGoods.
        /// </summary>
        public Dictionary<ResourceTypeEnum, int> ConsumedGoods
        {
            get;
            private set;
        }

        /// <summary>
        /// Grows as buildings are added; RemoveResourcesFromBuilding does not shrink it.
        /// </summary>
        public HashSet<ResourceTypeEnum> AllResourceTypesInSector
        {
            get;
            private set;
        }

        /// <summary>
        /// Set by the first building added or loaded while it is None, and not reset when buildings
        /// are removed.
        /// </summary>
        public BuildingTypeEnum BuildingTypeInSector
        {
            get;
            private set;
        }

        public bool IsChallengeSector
        {
            get;
            private set;
        }

        public IEnumerator<RCITBuilding> BuildingEnumerator => Buildings.GetEnumerator();

        public Vector3 PanelCenterPoint => sectorVisuals.PanelCenterPoint;

        public Vector3 SectorCenterPoint => sectorCenterPoint;

        public SectorVisuals SectorVisuals => sectorVisuals;

        public bool IsEmpty => Buildings.Count == 0;

        /// <summary>
        /// Counts distinct tiles, so a tile shared by two buildings counts once.
        /// </summary>
        public int Size => GetTilesForSector().Count;

        private Vector3 sectorCenterPoint;
        private SectorVisuals sectorVisuals;

        public Sector()
        {
            sectorVisuals = new SectorVisuals(this);
            Buildings = new HashSet<RCITBuilding>();
            ProducedGoods = new Dictionary<ResourceTypeEnum, int>();
            ConsumedGoods = new Dictionary<ResourceTypeEnum, int>();
            AllResourceTypesInSector = new HashSet<ResourceTypeEnum>();
            BuildingTypeInSector = BuildingTypeEnum.None;
        }

        public void Dispose()
        {
            sectorVisuals.Dispose();
        }

        /// <summary>
        /// Effects and audio only play once City.Instance reports that initial line resolution is
        /// complete, but hints are refreshed either way. Example: ProducedGoods {A:0},
        /// ConsumedGoods {B:0} gives the full "needs met" path; ConsumedGoods {B:2} gives the
        /// partial one.
        /// </summary>
        public void OnNeedsUpdated()
        {
            if (IsEmpty)
            {
                return;
            }

            if (City.Instance.InitialLinesResolutionCompleted)
            {
                if (!HasConsumedResources() && !HasProducedResources())
                {
                    sectorVisuals.PlayNeedsResolvedEffect();

                    if (IsChallengeSector)
                    {
                        EventRelay.Dispatch(CityEvent.ChallengeSectorResolved, this);
                    }
                    EventRelay.Dispatch(AudioEvents.NeedsMetFull);
                }
                else
                {
                    sectorVisuals.PlayNeedsBalanceUpdateEffect();
                    EventRelay.Dispatch(AudioEvents.NeedsMetPartial);
                }
            }

            sectorVisuals.ShowHintsIfChallenge();
        }

        public HashSet<RCITBuilding> Buildings { get; private set; }

        public void Destroy()
        {
            Buildings.Clear();
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Replaces the building set with a copy of the list, so duplicates in the list collapse to
        /// one. Unlike AddBuilding, it dispatches no SectorHasChanged event.
        /// </summary>
        public void Load(SectorSaveData saveData, List<RCITBuilding> buildings)
        {
            Buildings.Clear();
            Buildings = new HashSet<RCITBuilding>(buildings);

            foreach (RCITBuilding building in Buildings)
            {
                if (BuildingTypeInSector == BuildingTypeEnum.None)
                {
                    BuildingTypeInSector = building.StaticData.BuildingType;
                }
                AddResourcesFromBuilding(building);
            }

            RecalculateSectorCenter();
        }

        /// <summary>
        /// A building of a different type is still added after the error is logged. The event is
        /// dispatched last, so listeners see the new center and resource totals.
        /// </summary>
        public void AddBuilding(RCITBuilding building)
        {
            if (BuildingTypeInSector == BuildingTypeEnum.None)
            {
                BuildingTypeInSector = building.StaticData.BuildingType;
            }
            else if (building.StaticData.BuildingType != BuildingTypeInSector)
            {
                DebugTools.LogError("[Sector.AddBuilding] : adding a building of a different type!");
            }
            Buildings.Add(building);

            RecalculateSectorCenter();
            AddResourcesFromBuilding(building);

            EventRelay.Dispatch(CityEvent.SectorHasChanged, this);
        }

        public void RemoveBuilding(RCITBuilding building)
        {
            Buildings.Remove(building);

            RecalculateSectorCenter();
            RemoveResourcesFromBuilding(building);

            EventRelay.Dispatch(CityEvent.SectorHasChanged, this);
        }

        /// <summary>
        /// Sums each building's static amounts into the running totals, adding a key the first time
        /// it appears. Example: two buildings each consuming A:2 give ConsumedGoods[A] = 4.
        /// </summary>
        private void AddResourcesFromBuilding(RCITBuilding building)
        {
            var producedGoodsFromBuilding = building.StaticData.GetProducedGoods();
            foreach (KeyValuePair<ResourceTypeEnum, int> item in producedGoodsFromBuilding)
            {
                if (!ProducedGoods.ContainsKey(item.Key))
                {
                    ProducedGoods.Add(item.Key, item.Value);
                }
                else
                {
                    ProducedGoods[item.Key] += item.Value;
                }
            }

            var consumedGoodsFromBuilding = building.StaticData.GetConsumedGoods();
            foreach (KeyValuePair<ResourceTypeEnum, int> item in consumedGoodsFromBuilding)
            {
                if (!ConsumedGoods.ContainsKey(item.Key))
                {
                    ConsumedGoods.Add(item.Key, item.Value);
                }
                else
                {
                    ConsumedGoods[item.Key] += item.Value;
                }
            }

            AllResourceTypesInSector.UnionWith(building.StaticData.GetConsumedGoods().Keys);
            AllResourceTypesInSector.UnionWith(building.StaticData.GetProducedGoods().Keys);
        }

        /// <summary>
        /// Subtracts the building's static amounts. A type not yet present is added as a negative
        /// value, for example A:3 becomes ConsumedGoods[A] = -3.
        /// </summary>
        public void RemoveResourcesFromBuilding(RCITBuilding building)
        {
            var producedGoodsFromBuilding = building.StaticData.GetProducedGoods();
            foreach (KeyValuePair<ResourceTypeEnum, int> item in producedGoodsFromBuilding)
            {
                if (ProducedGoods.ContainsKey(item.Key))
                {
                    ProducedGoods[item.Key] -= item.Value;
                }
                else
                {
                    ProducedGoods[item.Key] = -item.Value;
                }
            }

            var consumedGoodsFromBuilding = building.StaticData.GetConsumedGoods();
            foreach (KeyValuePair<ResourceTypeEnum, int> item in consumedGoodsFromBuilding)
            {
                if (ConsumedGoods.ContainsKey(item.Key))
                {
                    ConsumedGoods[item.Key] -= item.Value;
                }
                else
                {
                    ConsumedGoods[item.Key] = -item.Value;
                }
            }
        }

        /// <summary>
        /// Rebuilds the totals from every building's static data, ignoring transport already done.
        /// A generic Goods entry is filed under the first key of the live ProducedGoods that is in
        /// the valid goods list, and stays Goods if no such key exists. Example: a building
        /// producing Goods:3, with ProducedGoods holding valid key X, yields X:3.
        /// </summary>
        public Dictionary<ResourceTypeEnum, int> GetStaticProducedResources()
        {
            Dictionary<ResourceTypeEnum, int> producedResources = new Dictionary<ResourceTypeEnum, int>();

            foreach (var building in Buildings)
            {
                building.StaticData.InitGoods();
                var producedGoodsFromBuilding = building.StaticData.GetProducedGoods();
                foreach (KeyValuePair<ResourceTypeEnum, int> item in producedGoodsFromBuilding)
                {
                    ResourceTypeEnum typeInConsumedGoods = item.Key;
                    if (typeInConsumedGoods == ResourceTypeEnum.Goods)
                    {
                        var validGoods = GeneratedEnumExtensions.GetValidGoods();
                        foreach (var consumedGoodType in ProducedGoods)
                        {
                            if (validGoods.Contains(consumedGoodType.Key))
                            {
                                typeInConsumedGoods = consumedGoodType.Key;
                                break;
                            }
                        }
                    }

                    if (!producedResources.ContainsKey(typeInConsumedGoods))
                    {
                        producedResources[typeInConsumedGoods] = item.Value;
                    }
                    else
                    {
                        producedResources[typeInConsumedGoods] += item.Value;
                    }
                }
            }

            return producedResources;
        }

        /// <summary>
        /// Same as GetStaticProducedResources, but the generic Goods key is matched against the
        /// live ConsumedGoods instead.
        /// </summary>
        public Dictionary<ResourceTypeEnum, int> GetStaticConsumedResources()
        {
            Dictionary<ResourceTypeEnum, int> consumedResources = new Dictionary<ResourceTypeEnum, int>();

            foreach (var building in Buildings)
            {
                building.StaticData.InitGoods();
                var consumedGoodsFromBuilding = building.StaticData.GetConsumedGoods();
                foreach (KeyValuePair<ResourceTypeEnum, int> item in consumedGoodsFromBuilding)
                {
                    ResourceTypeEnum typeInConsumedGoods = item.Key;
                    if (typeInConsumedGoods == ResourceTypeEnum.Goods)
                    {
                        var validGoods = GeneratedEnumExtensions.GetValidGoods();
                        foreach (var consumedGoodType in ConsumedGoods)
                        {
                            if (validGoods.Contains(consumedGoodType.Key))
                            {
                                typeInConsumedGoods = consumedGoodType.Key;
                                break;
                            }
                        }
                    }

                    if (!consumedResources.ContainsKey(typeInConsumedGoods))
                    {
                        consumedResources[typeInConsumedGoods] = item.Value;
                    }
                    else
                    {
                        consumedResources[typeInConsumedGoods] += item.Value;
                    }
                }
            }

            return consumedResources;
        }

        /// <summary>
        /// Asks the visuals to show the complementary resource only when the sector has a positive
        /// amount of that resource on the opposite side. Example: pressing a Consume bubble for A
        /// shows it only if ProducedGoods[A] &gt; 0.
        /// </summary>
        public void ShowComplementaryPanel(ResourceTypeEnum resource, TransferWay transferWay)
        {
            Dictionary<ResourceTypeEnum, int> producedResources = new Dictionary<ResourceTypeEnum, int>();
            Dictionary<ResourceTypeEnum, int> consumedResources = new Dictionary<ResourceTypeEnum, int>();

            if (transferWay == TransferWay.Consume && ProducedGoods.ContainsKey(resource) && ProducedGoods[resource] > 0)
            {
                producedResources[resource] = ProducedGoods[resource];
            }
            else if (transferWay == TransferWay.Produce && ConsumedGoods.ContainsKey(resource) && ConsumedGoods[resource] > 0)
            {
                consumedResources[resource] = ConsumedGoods[resource];
            }

            if (producedResources.Count > 0 || consumedResources.Count > 0)
            {
                sectorVisuals.ShowComplementaryResource(this);
            }

        }

        public void HidePanel()
        {
            sectorVisuals.HideResourcePanels();
        }

        /// <summary>
        /// With a null filter, any positive produced amount counts. With a filter, only listed
        /// types count, so an empty list returns false.
        /// </summary>
        public bool HasProducedResources(List<ResourceTypeEnum> resourceTypeFilter = null)
        {
            if (resourceTypeFilter == null)
            {
                return ProducedGoods.Values.Any(resource => resource > 0);
            }

            foreach (var resourceType in ProducedGoods)
            {
                ResourceTypeEnum type = resourceType.Key;
                if (resourceTypeFilter.Contains(type) && ProducedGoods[type] > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasConsumedResources(List<ResourceTypeEnum> resourceTypeFilter = null)
        {
            if (resourceTypeFilter == null)
            {
                return ConsumedGoods.Values.Any(resource => resource > 0);
            }

            foreach (var resourceType in ConsumedGoods)
            {
                ResourceTypeEnum type = resourceType.Key;
                if (resourceTypeFilter.Contains(type) && ConsumedGoods[type] > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasUnmetNeeds()
        {
            return HasProducedResources() || HasConsumedResources();
        }

        /// <summary>
        /// Produced types are written second, so a type present in both dictionaries is reported as
        /// Produce.
        /// </summary>
        public Dictionary<ResourceTypeEnum, TransferWay> GetResourcesTransferWay()
        {
            Dictionary<ResourceTypeEnum, TransferWay> result = new Dictionary<ResourceTypeEnum, TransferWay>();

            foreach (KeyValuePair<ResourceTypeEnum, int> resourceType in ConsumedGoods)
            {
                result[resourceType.Key] = TransferWay.Consume;
            }

            foreach (KeyValuePair<ResourceTypeEnum, int> resourceType in ProducedGoods)
            {
                result[resourceType.Key] =  TransferWay.Produce;
            }

            return result;
        }

        public HashSet<CityTile> GetTilesForSector()
        {
            HashSet<CityTile> sectorTiles = new HashSet<CityTile>();

            foreach (RCITBuilding building in Buildings)
            {
                sectorTiles.UnionWith(building.CityTiles);
            }

            return sectorTiles;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException if the type is not already in ConsumedGoods, so
        /// the type must have come from a building in this sector.
        /// </summary>
        public void RefundConsumerResources(ResourceTypeEnum resourceType, int amountToRefund)
        {
            ConsumedGoods[resourceType] += amountToRefund;
            OnNeedsUpdated();
        }

        public void RefundProducerResources(ResourceTypeEnum resourceType, int amountToRefund)
        {
            ProducedGoods[resourceType] += amountToRefund;
            OnNeedsUpdated();
        }

        /// <summary>
        /// Lowers the outstanding amount to send out, and like the other transfer methods requires
        /// the key to exist. Example: ProducedGoods[A] = 5, produce 5, gives 0 and can trigger the
        /// resolved effect in OnNeedsUpdated.
        /// </summary>
        public void ProduceGoods(ResourceTypeEnum goodType, int amountToProduce)
        {
            ProducedGoods[goodType] -= amountToProduce;
            OnNeedsUpdated();
        }

        public void ConsumeGoods(ResourceTypeEnum goodType, int amountToConsume)
        {
            ConsumedGoods[goodType] -= amountToConsume;
            OnNeedsUpdated();
        }

        /// <summary>
        /// Merges each building's neighbour tiles without duplicates; the linear Contains check
        /// keeps the order in which tiles are first met.
        /// </summary>
        public List<CityTile> GetSectorTilesNeighbors()
        {
            List<CityTile> neighbors = new List<CityTile>();

            foreach (var building in Buildings)
            {
                List<CityTile> neighborsPerBuilding = building.GetNeighbours();
                foreach (var neighbor in neighborsPerBuilding)
                {
                    if (!neighbors.Contains(neighbor))
                    {
                        neighbors.Add(neighbor);
                    }
                }
            }

            return neighbors;
        }

        /// <summary>
        /// Sums only consumed amounts when ConsumedGoods has any entry, and falls back to produced
        /// amounts otherwise. Example: Consumed {A:2, B:3} gives 5 whatever Produced holds; an
        /// empty sector gives 0.
        /// </summary>
        public int CalculateTotalGoods()
        {
            int amount = 0;
            if (ConsumedGoods.Count > 0)
            {
                foreach (var kvp in ConsumedGoods)
                {
                    amount += kvp.Value;
                }
            }
            else if (ProducedGoods.Count > 0)
            {
                foreach (var kvp in ProducedGoods)
                {
                    amount += kvp.Value;
                }
            }

            return amount;

        }

        public void SetChallengeSectorStatus(bool status)
        {
            IsChallengeSector = status;
            sectorVisuals.ShowHintsIfChallenge();
        }

        /// <summary>
        /// Orders sectors by hash code, which gives a consistent order within a run but carries no
        /// meaning about the sectors themselves.
        /// </summary>
        public int CompareTo(Sector other)
        {
            if (other == null)
            {
                return 1;
            }

            return GetHashCode().CompareTo(other.GetHashCode());
        }

        public Color GetSelectionColor()
        {
            return ColorCodes.LoadedData.GetBuildingTypeColor(BuildingTypeInSector);
        }

        /// <summary>
        /// Averages only x and z over the buildings. The panel is then anchored at the building
        /// nearest that average, raised to the tallest building's height. Example: buildings at x =
        /// 0 and x = 4 give a center x of 2.
        /// </summary>
        private void RecalculateSectorCenter()
        {
            sectorCenterPoint = Vector3.zero;

            foreach (RCITBuilding building in Buildings)
            {
                sectorCenterPoint += building.CenterWorldPos;
            }

            sectorCenterPoint.x /= Buildings.Count;
            sectorCenterPoint.z /= Buildings.Count;

            Vector3 centerPointOfBuildingNearestToSectorsRealCenter = GetCenterPointOfBuildingNearestSectorCenter();
            centerPointOfBuildingNearestToSectorsRealCenter.y = GetMaxBuildingHeight();
            sectorVisuals.SetInfoPanelCenter(centerPointOfBuildingNearestToSectorsRealCenter);
        }

        /// <summary>
        /// Compares squared distances, which picks the same building as true distances without a
        /// square root; a tie keeps the building met first.
        /// </summary>
        private Vector3 GetCenterPointOfBuildingNearestSectorCenter()
        {
            Vector3 resultCenterPoint = Vector3.zero;

            float lowestDistance = Mathf.Infinity;
            foreach (RCITBuilding building in Buildings)
            {
                Vector3 locationToCheck = building.CenterWorldPos - sectorCenterPoint;
                float distance = locationToCheck.sqrMagnitude;
                if (distance < lowestDistance)
                {
                    lowestDistance = distance;
                    resultCenterPoint = building.CenterWorldPos;
                }
            }

            return resultCenterPoint;
        }

        /// <summary>
        /// Uses each building's first child Renderer bounds height, counting a building with no
        /// renderer as 0.
        /// </summary>
        private float GetMaxBuildingHeight()
        {
            float resultHeight = 0;

            Renderer rend;
            float buildingHeight;

            foreach (RCITBuilding building in Buildings)
            {
                rend = building.GetComponentInChildren<Renderer>();
                buildingHeight = rend != null ? rend.bounds.size.y : 0;
                resultHeight = resultHeight > buildingHeight ? resultHeight : buildingHeight;
            }

            return resultHeight;
        }

        /// <summary>
        /// Sorts sectors in ascending order of CalculateTotalGoods.
        /// </summary>
        public class SectorComparer : IComparer<Sector>
        {
            public int Compare(Sector sectorA, Sector sectorB)
            {
                int sectorACount = sectorA.CalculateTotalGoods();
                int sectorBCount = sectorB.CalculateTotalGoods();

                return sectorACount.CompareTo(sectorBCount);
            }
        }
    }
}
