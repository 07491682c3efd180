/*
 * Indexes resource transactions by sector and then by transportation network, so each entry can be
 * found from either end of the trade. An entry is filed under both its producer and its consumer
 * sector, which is why the network-wide queries remove duplicates while the per-sector ones do
 * not. Every query returns a new list, so callers may change it without touching the index. The
 * file also holds the entry type and SphereCap, a pooled object whose active state follows its
 * pool allocation.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public class ResourceTransactionHistory
    {
        /// <summary>
        /// The outer key is a sector on either side of an entry, and the inner key is the entry's
        /// network. Entries are compared by reference, because the entry class defines no equality
        /// of its own.
        /// </summary>
        private readonly Dictionary<Sector, Dictionary<TransportationNetwork, List<ResourceTransactionHistoryEntry>>> history;
        public ResourceTransactionHistory()
        {
            history = new Dictionary<Sector, Dictionary<TransportationNetwork, List<ResourceTransactionHistoryEntry>>>(); 
        }

        /// <summary>
        /// With producer A, consumer B and network N, the entry lands in both history[A][N] and
        /// history[B][N]; if A and B are the same sector it is added twice to that one list.
        /// </summary>
        public void AddToTransactionHistory(ResourceTransactionHistoryEntry entry)
        {
            AddToTransactionHistoryForSector(entry.SectorProducer, entry);
            AddToTransactionHistoryForSector(entry.SectorConsumer, entry);
        }

        /// <summary>
        /// Each side removes only the first matching occurrence, which pairs with the two adds made
        /// for the entry.
        /// </summary>
        public void RemoveFromHistory(ResourceTransactionHistoryEntry entry)
        {
            RemoveFromHistory(entry.SectorProducer, entry);
            RemoveFromHistory(entry.SectorConsumer, entry);
        }
        
        /// <summary>
        /// Drops every entry keyed under this sector, but the same entries stay filed under the
        /// sector at their other end.
        /// </summary>
        public void RemoveFromHistory(Sector sector)
        {
            history.Remove(sector);
        }

        public List<ResourceTransactionHistoryEntry> GetTransactionHistory(Sector sector, TransportationNetwork network)
        {
            if (history.TryGetValue(sector, out var networks) &&
                networks.TryGetValue(network, out var entries))
            {
                return new List<ResourceTransactionHistoryEntry>(entries);
            }

            return new List<ResourceTransactionHistoryEntry>();
        }

        /// <summary>
        /// Concatenates the sector's lists for every network without removing duplicates.
        /// </summary>
        public List<ResourceTransactionHistoryEntry> GetTransactionHistory(Sector sector)
        {
            var entries = new List<ResourceTransactionHistoryEntry>();

            if (history.TryGetValue(sector, out var networks))
            {
                foreach (var network in networks)
                {
                    entries.AddRange(network.Value);
                }
            }

            return new List<ResourceTransactionHistoryEntry>(entries);
        }

        /// <summary>
        /// Walks every sector and collects its list for this network. The Contains check keeps an
        /// entry filed under both its producer and consumer only once, so a trade from A to B in
        /// network N appears a single time.
        /// </summary>
        public List<ResourceTransactionHistoryEntry> GetTransactionHistory(TransportationNetwork transportNetwork)
        {
            var entries = new List<ResourceTransactionHistoryEntry>();
            foreach (var historyEntry in history)
            {
                var ret = GetTransactionHistory(historyEntry.Key, transportNetwork);
                if (ret == null)
                    continue;
                foreach (var entry in ret)
                {
                    if (!entries.Contains(entry))
                    {
                        entries.Add(entry);
                    }
                }
            }

            return new List<ResourceTransactionHistoryEntry>(entries);
        }
        
        /// <summary>
        /// Follows the same walk as the network query, keeping only entries whose involved line is
        /// the given one.
        /// </summary>
        public List<ResourceTransactionHistoryEntry> GetTransactionHistoryForTransportLine(TransportationNetwork transportationNetwork, TransportLine transportLine)
        {
            var transactionHistory = new List<ResourceTransactionHistoryEntry>();
            foreach (var historyEntry in history)
            {
                var ret = GetTransactionHistory(historyEntry.Key, transportationNetwork);
                if (ret == null)
                    continue;
                foreach (var entry in ret)
                {
                    if (!transactionHistory.Contains(entry) && entry.TransportLineInvolved == transportLine)
                    {
                        transactionHistory.Add(entry);
                    }
                }
            }

            return new List<ResourceTransactionHistoryEntry>(transactionHistory);
        }

        private void RemoveFromHistory(Sector sector, ResourceTransactionHistoryEntry entry)
        {
            if (history.ContainsKey(sector) && history[sector].ContainsKey(entry.TransportationNetwork))
            {
                history[sector][entry.TransportationNetwork].Remove(entry);
            }
        }

        /// <summary>
        /// A new sector gets its dictionary and the entry's network list together; the second check
        /// covers a known sector meeting a new network.
        /// </summary>
        private void AddToTransactionHistoryForSector(Sector sectorToAdd, ResourceTransactionHistoryEntry entry)
        {
            if (!history.ContainsKey(sectorToAdd))
            {
                history.Add(sectorToAdd, new Dictionary<TransportationNetwork, List<ResourceTransactionHistoryEntry>>());
                history[sectorToAdd].Add(entry.TransportationNetwork,
                    new List<ResourceTransactionHistoryEntry>());
            }

            if (!history[sectorToAdd].ContainsKey(entry.TransportationNetwork))
            {
                history[sectorToAdd].Add(entry.TransportationNetwork,
                    new List<ResourceTransactionHistoryEntry>());
            }

            history[sectorToAdd][entry.TransportationNetwork].Add(entry);
        }
    }

    public class ResourceTransactionHistoryEntry
    {
        public TransportationNetwork TransportationNetwork { get; set; }
        public TransportLine TransportLineInvolved { get; set; }
        public Sector SectorProducer { get; set; }
        public Sector SectorConsumer { get; set; }
        public ResourceTypeEnum ResourceType { get; set; }
        public int Amount { get; set; }
    }
    
    /// <summary>
    /// Init must run before Recycle, since Recycle hands the object back to the owner stored there.
    /// Allocation and deallocation only toggle the GameObject's active state, and Destroy removes
    /// it for good.
    /// </summary>
    public class SphereCap : MonoBehaviour, IPoolable
    {
        private AbstractPool owner;

        public void Recycle()
        {
            owner.Recycle( this );
        }

        void IPoolable.Init( AbstractPool owner )
        {
            this.owner = owner;
        }

        void IPoolable.Destroy()
        {
            Destroy( gameObject );
        }

        void IPoolable.OnAllocate()
        {
            gameObject.SetActive( true );
        }

        void IPoolable.OnDeallocate()
        {
            gameObject.SetActive( false );
        }
        
    }
}
