/*
 * Models one transport line as a list of segments over city tiles, with a saved capacity, a live
 * load and the depot that serves it. Tile queries merge the tiles of every segment, or only of
 * segments connected to the depot, into sets. UpdateSectors builds on the connected tiles: it
 * checks each neighbouring tile through City.Instance and gathers the distinct sectors of the
 * buildings it finds. SplitSegment takes a tile out of each segment that covers it, by trimming
 * the segment or cutting it in two. Segments and MaxCapacity are marked for saving, and
 * CurrentLoad is not.
 */
using System.Collections.Generic;

using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using TinyJSON;
using Evrivik.Core;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    [System.Serializable]
    public class TransportLine
    {
        /// <summary>
        /// previousLoad changes only through the CurrentLoad setter or Reset.
        /// </summary>
        private int currentLoad;
        private int previousLoad;


        /// <summary>
        /// Both lists start empty, so Reset, the tile queries and UpdateSectors can run on a new
        /// instance without null checks.
        /// </summary>
        public TransportLine()
        {
            this.Segments = new List<TransportLineSegment>();
            this.AdjacentSectors = new List<Sector>();
        }

        [Include]
        public List<TransportLineSegment> Segments { get; set; }

        /// <summary>
        /// How much of a resource a transportLine can transport
        /// This information is saved
        /// </summary>
        [Include]
        public int MaxCapacity { get; set; }

        /// <summary>
        /// How much of a resource a transportLine is currently transporting
        /// Whenever you set it, the old value is still accessible through PreviousLoad.
        /// </summary>
        [Exclude]
        public int CurrentLoad
        {
            get
            {
                return this.currentLoad;
            }
            set
            {
                // The old value is copied before the overwrite. Setting 5 and then 8 leaves
                // PreviousLoad at 5. Setting 8 a second time makes PreviousLoad 8 as well.
                this.previousLoad = this.currentLoad;
                this.currentLoad = value;
            }
        }

        /// <summary>
        /// Previous value of what CurrentLoad was.
        /// </summary>
        public int PreviousLoad
        {
            get
            {
                return this.previousLoad;
            }
        }

        public int TotalProducerDemand { get; set; }
        public Depot Depot { get; set; }

        public List<Sector> AdjacentSectors { get; set; }

        /// <summary>
        /// MaxCapacity and Depot are kept. The backing fields are written directly, so PreviousLoad
        /// becomes 0 rather than the last load.
        /// </summary>
        public void Reset()
        {
            this.Segments.Clear();
            this.currentLoad = 0;
            this.previousLoad = 0;
            this.TotalProducerDemand = 0;
            this.AdjacentSectors.Clear();
        }

        /// <summary>
        /// Gets all of the tiles of a transport line.
        /// </summary>
        /// <returns>The city tiles.</returns>
        public HashSet<CityTile> GetCityTiles()
        {
            // A set is used so that a tile covered by more than one segment, such as a shared
            // corner, appears only once.
            HashSet<CityTile> tiles = new HashSet<CityTile>();
            foreach (var segment in this.Segments)
            {
                tiles.UnionWith(segment.GetCityTiles());
            }
            return tiles;
        }

        public HashSet<CityTile> GetConnectedCityTiles()
        {
            HashSet<CityTile> tiles = new HashSet<CityTile>();
            foreach (var segment in this.Segments)
            {
                // Segments not flagged as connected to the depot are left out, so UpdateSectors
                // ignores them.
                if (segment.IsConnectedToDepot)
                {
                    tiles.UnionWith(segment.GetCityTiles());
                }
            }
            return tiles;
        }


        /// <summary>
        /// The Adjacent Sectors is the list of sectors of the buildings that are next to connected tiles on the transportLine.
        /// </summary>
        public void UpdateSectors()
        {
            // The list is rebuilt from scratch on every call, so sectors that are no longer
            // adjacent drop out.
            this.AdjacentSectors.Clear();
            var connectedTiles = GetConnectedCityTiles();

            foreach (var tile in connectedTiles)
            {
                var neighbours = tile.GetNeighbours();
                foreach (var n in neighbours)
                {
                    // The `as` cast gives null both for an empty lookup and for an entity of
                    // another type, and the next check skips both.
                    var building = City.Instance.EntityCollection.GetEntityOnTile(n) as RCITBuilding;
                    if (building != null)
                    {
                        var sector = City.Instance.SectorManager.GetSectorForBuilding(building);
                        // The Contains check keeps each sector once. It is a linear search, so the
                        // cost grows with the number of sectors.
                        if (sector != null && !this.AdjacentSectors.Contains(sector))
                        {
                            this.AdjacentSectors.Add(sector);
                        }
                    }
                }
            }
        }

        public List<ResourceTypeEnum> GetResourcesCarried()
        {
            // With no depot, a fresh empty list is returned. Otherwise the depot's own static list
            // is returned, so callers share that instance.
            if (this.Depot == null)
            {
                return new List<ResourceTypeEnum>();
            }

            return Depot.StaticData.ResourcesItCanCarry;
        }

        public bool IsEmpty()
        {
            return Segments.Count == 0;
        }

        /// <summary>
        /// Percentage how badly needed this transportLine is based on how busy it is
        /// </summary>
        /// <returns>The satisfaction.</returns>
        public int GetSatisfaction()
        {
            // The guard avoids dividing by zero when MaxCapacity is 0. Otherwise integer division
            // truncates: a load of 50 on a capacity of 60 gives 5000/60 = 83. A load above
            // capacity gives more than 100.
            if (this.CurrentLoad == 0 || this.MaxCapacity == 0)
            {
                return 0;
            }

            return (100 * this.CurrentLoad) / this.MaxCapacity;
        }

        /// <summary>
        /// Matching segments are collected first because splitting adds to and removes from
        /// Segments, which cannot happen while that list is being enumerated.
        /// </summary>
        public void SplitSegment(CityTile tile)
        {
            List<TransportLineSegment> segmentsToSplit = this.GetSegmentsForTile(tile);
            foreach (var segment in segmentsToSplit)
            {
                this.SplitSegment(tile, segment);
            }
        }

        /// <summary>
        /// There are three cases. If the tile is the segment's start, the start moves to the tile
        /// the helper gives toward the end. If the tile is the end, the end moves toward the start.
        /// Otherwise the segment is cut in two. If the helper gives adjacent tiles, a segment from
        /// 0 to 5 cut at 2 becomes 0–1 plus a new segment 3–5.
        /// </summary>
        void SplitSegment(CityTile tile, TransportLineSegment segment)
        {
            // adjust line segments to accommodate the new tile.
            if (tile.CityIndex == segment.StartIndex)
            {
                CityTile endTile = tile.GetTileInDirectionOfIndexes(segment.StartIndex, segment.EndIndex);
                segment.StartIndex = endTile.CityIndex;
            }
            else if (tile.CityIndex == segment.EndIndex)
            {
                CityTile startTile = tile.GetTileInDirectionOfIndexes(segment.EndIndex, segment.StartIndex);
                segment.EndIndex = startTile.CityIndex;
            }
            else
            {
                CityTile startTile = tile.GetTileInDirectionOfIndexes(segment.EndIndex, segment.StartIndex);
                TileIndex oldEndIndex = segment.EndIndex;

                segment.EndIndex = startTile.CityIndex;

                TransportLineSegment newSegment = new TransportLineSegment();
                newSegment.EndIndex = oldEndIndex;

                // The new part's start is taken from the removed tile toward the old end,
                // mirroring how the kept part's end is taken toward the old start.
                CityTile endTile = tile.GetTileInDirectionOfIndexes(tile.CityIndex, newSegment.EndIndex);
                newSegment.StartIndex = endTile.CityIndex;

                // A remainder only one tile long is dropped instead of being added.
                if (newSegment.StartIndex != newSegment.EndIndex)
                {
                    this.Segments.Add(newSegment);
                }
            }

            // This check runs after every case. Any segment that shrank to a single index is
            // removed from the line.
            if (segment.StartIndex == segment.EndIndex)
            {
                this.Segments.Remove(segment);
            }
        }

        List<TransportLineSegment> GetSegmentsForTile(CityTile tile)
        {
            List<TransportLineSegment> segments = new List<TransportLineSegment>();
            foreach (var segment in this.Segments)
            {
                // Membership uses the equality of the tiles returned by the segment, so a tile
                // inside a segment matches, not only its endpoints.
                List<CityTile> tiles = segment.GetCityTiles();
                if (tiles.Contains(tile))
                {
                    segments.Add(segment);
                }
            }
            return segments;
        }

        /// <summary>
        /// Every pair of segments is tested until the first hit. If either line has no segments,
        /// the result is false.
        /// </summary>
        public static bool Intersects(TransportLine firstTransportLine, TransportLine secondTransportLine)
        {
            foreach (TransportLineSegment firstTransportLineSegment in firstTransportLine.Segments)
            {
                foreach (TransportLineSegment secondTransportLineSegment in secondTransportLine.Segments)
                {
                    if (firstTransportLineSegment.Intersects(secondTransportLineSegment))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
