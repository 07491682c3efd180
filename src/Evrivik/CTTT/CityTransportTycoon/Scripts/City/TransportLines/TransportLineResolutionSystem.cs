/*
 * Simulates goods moving along transport lines: each resolve undoes a line's recorded
 * transactions, then moves resources from producer sectors to consumer sectors next to it, up to
 * the line's capacity, and records each move in a shared history. Callers queue lines with
 * ResolveTransportLines, and Update must be called regularly to drain that queue into a coroutine
 * that works through the batch over several frames. Undoing one line puts every other line
 * touching the affected sectors back into the queue, so changes ripple outwards across later
 * batches. The history drives the lookup and revert calls, and world entities are saved after each
 * revert and each resolve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evrivik.Core.Utils;
using Evrivik.Core.Events;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Payload;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public static class TransportLineResolutionSystem
    {
        /// <summary>
        /// Minimum number of seconds between batches started by Update, measured against Time.time.
        /// </summary>
        private const float UPDATE_INTERVAL = 0.5f;
        /// <summary>
        /// Frame budget for the coroutine; the counter check uses greater-than, so it yields once
        /// eleven lines have been resolved.
        /// </summary>
        private const int MAX_RESOLVES_PER_FRAME = 10;

        /// <summary>
        /// Every applied transaction is stored here until it is refunded; all lookups and reverts
        /// read from this one static store.
        /// </summary>
        private static readonly ResourceTransactionHistory history = new();

        private static float updateTimer = 0f;

        /// <summary>
        /// Holds only the most recently started batch, which is the one KillCoroutine stops.
        /// </summary>
        private static IEnumerator resolveTransportLinesCoroutine;
        /// <summary>
        /// A set, so a line queued several times before the next batch is resolved only once.
        /// </summary>
        private static readonly HashSet<TransportLine> resolveQueue = new();


        public static void ResolveTransportLines(List<TransportLine> transportLines)
        {
            foreach (TransportLine transportLine in transportLines)
            {
                resolveQueue.Add(transportLine);
            }
        }

        public static void Update()
        {
            // Nothing runs until at least 0.5 s has passed since the last batch and something is
            // waiting in the queue.
            if (Time.time < updateTimer + UPDATE_INTERVAL || resolveQueue.Count <= 0) return;
            updateTimer = Time.time;
            // The queue is copied before it is cleared, so the coroutine owns its own list; lines
            // queued while it runs go into a later batch.
            resolveTransportLinesCoroutine = ResolveTransportLinesInternal(resolveQueue.ToList());
            CoroutineRunner.RunCoroutine(resolveTransportLinesCoroutine);
            resolveQueue.Clear();
        }

        public static void KillCoroutine()
        {
            if (resolveTransportLinesCoroutine == null) return;
            CoroutineRunner.StopCoroutine(resolveTransportLinesCoroutine);
            resolveTransportLinesCoroutine = null;
        }

        /// <summary>
        /// Collects a line's transactions that involve the given sector by querying each network
        /// the line belongs to and dropping entries recorded for other lines.
        /// </summary>
        public static List<ResourceTransactionHistoryEntry> GetTransactionHistory(
            TransportLine transportLine, Sector sector)
        {
            List<ResourceTransactionHistoryEntry> toReturn = new();
            List<TransportationNetwork> transportationNetworks =
                BaseSingleton<City>.Instance.TransportNetworkManager.GetTransportationNetworksForTransportLine(
                    transportLine);
            foreach (TransportationNetwork transportNetwork in transportationNetworks)
            {
                List<ResourceTransactionHistoryEntry> thisNetworksTransactions =
                    history.GetTransactionHistory(sector, transportNetwork);
                thisNetworksTransactions.RemoveAll(entry => entry.TransportLineInvolved != transportLine);
                toReturn.AddRange(thisNetworksTransactions);
            }

            return toReturn;
        }

        /// <summary>
        /// Same as the overload above, but returns every transaction of the line on all of its
        /// networks, with no filter by sector.
        /// </summary>
        public static List<ResourceTransactionHistoryEntry> GetTransactionHistory(
            TransportLine transportLine)
        {
            List<ResourceTransactionHistoryEntry> toReturn = new();
            List<TransportationNetwork> transportationNetworks =
                BaseSingleton<City>.Instance.TransportNetworkManager.GetTransportationNetworksForTransportLine(
                    transportLine);
            foreach (TransportationNetwork transportNetwork in transportationNetworks)
            {
                toReturn.AddRange(
                    history.GetTransactionHistoryForTransportLine(transportNetwork, transportLine));
            }

            return toReturn;
        }

        /// <summary>
        /// Refunds every recorded transaction of this line. Each refund frees goods in a producer
        /// and a consumer, so every line serving either sector is collected for a fresh resolve.
        /// </summary>
        public static void RevertTransportLine(TransportLine transportLine)
        {
            HashSet<TransportLine> transportLinesNeedingReevaluation =
                new();

            List<TransportationNetwork> transportationNetworks =
                BaseSingleton<City>.Instance.TransportNetworkManager.GetTransportationNetworksForTransportLine(
                    transportLine);
            foreach (TransportationNetwork transportNetwork in transportationNetworks)
            {
                List<ResourceTransactionHistoryEntry> thisNetworksTransactions =
                    history.GetTransactionHistory(transportNetwork);
                thisNetworksTransactions.RemoveAll(
                    entry => entry.TransportLineInvolved != transportLine);
                foreach (ResourceTransactionHistoryEntry entry in thisNetworksTransactions)
                {
                    List<TransportLine> transportLinesForProducerSector =
                        BaseSingleton<City>.Instance.SectorManager.GetTransportLinesForSector(entry.SectorConsumer);
                    transportLinesNeedingReevaluation.UnionWith(transportLinesForProducerSector);
                    List<TransportLine> transportLinesForConsumerSector =
                        BaseSingleton<City>.Instance.SectorManager.GetTransportLinesForSector(entry.SectorProducer);
                    transportLinesNeedingReevaluation.UnionWith(transportLinesForConsumerSector);
                    RevertResourceSwap(entry, transportNetwork);
                }
            }

            // The reverted line is left out because its own caller, ResolveTransportLine,
            // re-resolves it straight away.
            transportLinesNeedingReevaluation.Remove(transportLine);
            ResolveTransportLines(transportLinesNeedingReevaluation.ToList());
            // Runs even when nothing was reverted, so each resolve saves at least twice.
            SaveSystem.Save(SaveType.WorldEntities);
        }

        /// <summary>
        /// Refunds every transaction that involves the sector and then removes the sector from the
        /// history. Unlike RevertTransportLine, this queues no other lines.
        /// </summary>
        public static void RevertSector(Sector sector)
        {
            List<ResourceTransactionHistoryEntry> sectorHistory =
                history.GetTransactionHistory(sector);
            foreach (ResourceTransactionHistoryEntry entry in sectorHistory)
            {
                RefundEntry(entry);
            }

            history.RemoveFromHistory(sector);
        }

        public static void RevertResourceSwap(ResourceTransactionHistoryEntry entry,
            TransportationNetwork transportNetwork)
        {
            RefundEntry(entry);
        }

        private static IEnumerator ResolveTransportLinesInternal(List<TransportLine> transportLines)
        {
            // Lines with older depots are resolved first, so within a batch they get first claim
            // on the goods of shared sectors.
            transportLines = transportLines.OrderBy(transportLine => transportLine.Depot.SaveData.CreationTime)
                .ToList();
            HashSet<TransportationNetwork> networksToResolve =
                new();

            int numberResolved = 0;
            for (int i = 0; i < transportLines.Count; i++)
            {
                ResolveTransportLine(transportLines[i]);
                numberResolved++;
                if (numberResolved > MAX_RESOLVES_PER_FRAME)
                {
                    numberResolved = 0;
                    yield return null;
                }
            }


            // Sent once per batch after all lines are done, with no payload.
            EventRelay.Dispatch<TransportLineResolutionEvents>(TransportLineResolutionEvents.ResolvedLines, null);
        }


        /// <summary>
        /// Starts from a clean slate by reverting the line, then walks producers nearest the depot
        /// first and, for each carried resource, consumers nearest that producer, moving goods
        /// until the line is full. TotalProducerDemand is rebuilt from zero as the sum of every
        /// relevant producer's output of the carried resources.
        /// </summary>
        private static void ResolveTransportLine(TransportLine transportLine)
        {
            RevertTransportLine(transportLine);
            transportLine.TotalProducerDemand = 0;
            transportLine.UpdateSectors();
            List<Sector> relevantProducers = FindRelevantProducers(transportLine);
            List<ResourceTypeEnum> carriedResources = transportLine.GetResourcesCarried();

            for (int Z = 0; Z < relevantProducers.Count; Z++)
            {
                for (int i = 0; i < carriedResources.Count; i++)
                {
                    // Skips resources this producer does not make. This check also protects the
                    // ProducedGoods indexer used in SwapResource.
                    if (!relevantProducers[Z].ProducedGoods.ContainsKey(carriedResources[i])) continue;
                    {
                        transportLine.TotalProducerDemand +=
                            relevantProducers[Z].ProducedGoods[carriedResources[i]];
                    }
                    List<Sector> sectorsToSwapWith = FindSectorsToSwapWith(
                        relevantProducers[Z], transportLine,
                        carriedResources[i]);

                    for (int x = 0; x < sectorsToSwapWith.Count; x++)
                    {
                        // When the line is full, the remaining consumers are skipped without a
                        // swap instead of ending the loop.
                        if (transportLine.CurrentLoad >= transportLine.MaxCapacity) continue;
                        // The network is looked up for this resource in particular and is stored
                        // on the transaction entry.
                        TransportationNetwork transportationNetwork =
                            BaseSingleton<City>.Instance.TransportNetworkManager
                                .GetTransportationNetworksForTransportLine(transportLine,
                                    carriedResources[i]);
                        SwapResource(relevantProducers[Z], sectorsToSwapWith[x], carriedResources[i],
                            transportationNetwork, transportLine);
                    }
                }
            }

            // Revenue is recalculated only after all swaps for the line have been applied.
            transportLine.Depot.UpdateRevenue();
            SaveSystem.Save(SaveType.WorldEntities);
        }

        private static void ResolveTransportationNetwork(TransportationNetwork network)
        {
        }

        /// <summary>
        /// Changes goods through ProduceGoods and ConsumeGoods on the two sectors, adds the amount
        /// to the line's load, and records the entry. RefundEntry is its exact mirror, so the two
        /// must stay in step.
        /// </summary>
        private static void ApplyEntry(ResourceTransactionHistoryEntry entry)
        {
            entry.SectorProducer.ProduceGoods(entry.ResourceType, entry.Amount);
            entry.SectorConsumer.ConsumeGoods(entry.ResourceType, entry.Amount);
            entry.TransportLineInvolved.CurrentLoad += entry.Amount;
            history.AddToTransactionHistory(entry);
            EventRelay.Dispatch<TransportLineResolutionEvents>(TransportLineResolutionEvents.CapacityUpdated,
                entry.TransportLineInvolved.CurrentLoad);
        }

        /// <summary>
        /// Undoes ApplyEntry: returns the amount to both sectors, lowers the line's load and
        /// removes the entry from the history.
        /// </summary>
        private static void RefundEntry(ResourceTransactionHistoryEntry entry)
        {
            entry.SectorProducer.RefundProducerResources(entry.ResourceType, entry.Amount);
            entry.SectorConsumer.RefundConsumerResources(entry.ResourceType, entry.Amount);
            entry.TransportLineInvolved.CurrentLoad -= entry.Amount;
            history.RemoveFromHistory(entry);
            EventRelay.Dispatch<TransportLineResolutionEvents>(TransportLineResolutionEvents.CapacityUpdated,
                entry.TransportLineInvolved.CurrentLoad);
        }

        private static void SwapResource(Sector sectorProducer, Sector sectorConsumer, ResourceTypeEnum resource,
            TransportationNetwork network, TransportLine transportLine)
        {
            // Starts at int.MaxValue so the first Min yields the capacity left on the line.
            int amountToTransport = int.MaxValue;

            // Adjust for transport line capacity
            int transportLineCapacityLeft = transportLine.MaxCapacity - transportLine.CurrentLoad;
            amountToTransport = Mathf.Min(transportLineCapacityLeft, amountToTransport);


            // Example: MaxCapacity 100 and CurrentLoad 70 leave 30; a producer with 50 and a
            // consumer with 20 give min(min(50, 20), 30) = 20.
            int minimumAmount = Mathf.Min(
                Mathf.Min(sectorProducer.ProducedGoods[resource], sectorConsumer.ConsumedGoods[resource]),
                amountToTransport);

            ResourceTransactionHistoryEntry entry = new()
            {
                Amount = minimumAmount,
                ResourceType = resource,
                SectorProducer = sectorProducer,
                SectorConsumer = sectorConsumer,
                TransportLineInvolved = transportLine,
                TransportationNetwork = network
            };
            ApplyEntry(entry);

            // Reports the amount moved, which can be zero, together with the line's depot and the
            // resource.
            EventRelay.Dispatch<TransportLineResolutionEvents>(TransportLineResolutionEvents.NeedsUpdated,
                new NeedsResolveObjectivePayload(transportLine.Depot, resource,
                    minimumAmount)
            );
        }

        /// <summary>
        /// Keeps the adjacent sectors that produce any of the carried resources and sorts them by
        /// distance from the depot on the XZ plane, ignoring height.
        /// </summary>
        private static List<Sector> FindRelevantProducers(TransportLine transportLine)
        {
            List<Sector> toReturn = new();
            List<ResourceTypeEnum> carriedResources = transportLine.GetResourcesCarried();
            for (int i = 0; i < transportLine.AdjacentSectors.Count; i++)
            {
                if (transportLine.AdjacentSectors[i].HasProducedResources(carriedResources))
                    toReturn.Add(transportLine.AdjacentSectors[i]);
            }

            toReturn = toReturn.OrderBy(sector => Vector2.Distance(
                new Vector2(sector.SectorCenterPoint.x,
                    sector.SectorCenterPoint.z),
                new Vector2(transportLine.Depot.CenterWorldPos.x,
                    transportLine.Depot.CenterWorldPos.z))).ToList();
            return toReturn;
        }

        /// <summary>
        /// Keeps the adjacent sectors that consume this one resource and sorts them by XZ distance
        /// from the producer, so the closest consumers are served first.
        /// </summary>
        private static List<Sector> FindSectorsToSwapWith(Sector sectorProducer, TransportLine transportLine,
            ResourceTypeEnum resource)
        {
            List<ResourceTypeEnum> swappedGoods = new() { resource };
            List<Sector> toReturn = new();
            for (int i = 0; i < transportLine.AdjacentSectors.Count; i++)
            {
                if (transportLine.AdjacentSectors[i].HasConsumedResources(swappedGoods))
                    toReturn.Add(transportLine.AdjacentSectors[i]);
            }
            
            toReturn = toReturn.OrderBy(sectorConsumer => Vector2.Distance(
                new Vector2(sectorConsumer.SectorCenterPoint.x,
                    sectorConsumer.SectorCenterPoint.z),
                new Vector2(sectorProducer.SectorCenterPoint.x,
                    sectorProducer.SectorCenterPoint.z))).ToList();
            return toReturn;
        }
    }
}
