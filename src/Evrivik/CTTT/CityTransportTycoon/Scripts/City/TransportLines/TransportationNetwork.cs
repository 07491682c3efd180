/*
 * Represents a group of transport lines carrying one resource type. It derives every total from
 * those lines on each read: segments, adjacent sectors, load, producer demand, capacity and
 * covered tiles. Nothing is cached between reads; the backing fields only hold the last computed
 * value. Intersects tells whether a candidate line touches any segment already in the group.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public class TransportationNetwork
    {
        public HashSet<TransportLine> TransportLines { get; private set;}
        public ResourceTypeEnum ResourceCarried { get; set; }
        private List<TransportLineSegment> segments;
        private List<Sector> sectors;
        private int currentLoad;
        private int totalProducerDemand;
        private int maxCapacity;
        
        public TransportationNetwork()
        {
            segments = new List<TransportLineSegment>();
            sectors = new List<Sector>();
            TransportLines = new HashSet<TransportLine>();
        }
        
        /// <summary>
        /// The getter clears and refills the same list instance on every read, so a list obtained
        /// earlier changes on the next read; a list passed to the setter is likewise cleared and
        /// refilled on the next get.
        /// </summary>
        public List<TransportLineSegment> Segments {
            get 
            {
                segments.Clear();
                foreach (var transportLine in TransportLines) 
                {
                    segments.AddRange(transportLine.Segments);
                }
                return segments; 
            }
            set
            {
                segments = value; 
            }
        }
        
        /// <summary>
        /// A sector adjacent to several lines appears once per line, as no duplicates are removed.
        /// </summary>
        public List<Sector> Sectors
        {
            get
            {
                sectors.Clear();
                foreach (var transportLine in TransportLines)
                {
                    sectors.AddRange(transportLine.AdjacentSectors);
                }

                return sectors;
            }
        }

        /// <summary>
        /// Sums the lines each time; lines with loads 3 and 5 give 8.
        /// </summary>
        public int CurrentLoad
        {
            get
            {
                currentLoad = 0;
                foreach (var transportLine in TransportLines)
                {
                    currentLoad += transportLine.CurrentLoad;
                }
                return currentLoad;
            }
        }
        
        public int TotalProducerDemand
        {
            get
            {
                totalProducerDemand = 0;
                foreach (var transportLine in TransportLines)
                {
                    totalProducerDemand += transportLine.TotalProducerDemand;
                }
                return totalProducerDemand;
            }
        }
        
        public int MaxCapacity
        {
            get
            {
                maxCapacity = 0;
                foreach (var transportLine in TransportLines)
                {
                    maxCapacity += transportLine.MaxCapacity;
                }
                return maxCapacity;
            }
        }

        /// <summary>
        /// The set union drops tiles shared by several lines.
        /// </summary>
        public HashSet<CityTile> GetCityTiles()
        {
            var tiles = new HashSet<CityTile>();
            foreach (var transportLine in TransportLines)
            {
                tiles.UnionWith(transportLine.GetCityTiles());
            }
            return tiles;
        }
        
        /// <summary>
        /// Returns true on the first pair of crossing segments and false for a network with no
        /// lines. The inner Segments read rebuilds the network's segment list for each outer
        /// segment.
        /// </summary>
        public bool Intersects(TransportLine transportLine)
        {
            foreach (var segment1 in transportLine.Segments)
            {
                foreach (var segment2 in Segments)
                {
                    if (segment1.Intersects(segment2))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
    }
}
