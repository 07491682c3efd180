/*
 * Groups transport lines into transportation networks for each resource type, forming a network
 * from lines whose segments intersect. It keeps the list of all networks plus a reverse map from
 * each line to the networks holding it, and the private AddTransportLine and RemoveTransportLine
 * helpers update both together. Adding a line merges, joins or creates networks for each resource
 * it can carry. Removing a line drops networks left empty and rebuilds the rest by intersection,
 * and updating a line is a removal followed by an addition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public class TransportationNetworkManager
    {
        /// <summary>
        /// Holds every live network; RemoveNetwork also strips a removed network from each line's
        /// list.
        /// </summary>
        private readonly List<TransportationNetwork> transportationNetworks;
        /// <summary>
        /// A line carrying several resources maps to one network per resource; the lists are copied
        /// before being handed out.
        /// </summary>
        private readonly Dictionary<TransportLine, List<TransportationNetwork>> transportLineToNetwork; // Mapping de linhas de transporte para redes

        public TransportationNetworkManager()
        {
            transportationNetworks = new List<TransportationNetwork>();
            transportLineToNetwork = new Dictionary<TransportLine, List<TransportationNetwork>>();
        }

        /// <summary>
        /// Returns a copy, so callers can change the manager while iterating the result, as
        /// RemoveFromNetwork does.
        /// </summary>
        public List<TransportationNetwork> GetTransportationNetworksForTransportLine(TransportLine transportLine)
        {

            if (!transportLineToNetwork.ContainsKey(transportLine))
            {
                return new List<TransportationNetwork>();

            }

            return new  List<TransportationNetwork>(transportLineToNetwork[transportLine]);
        }

        /// <summary>
        /// Registers an unknown line as the only member of a new network for the requested
        /// resource. For a known line it returns that line's network carrying the resource, or null
        /// when none of its networks carries it.
        /// </summary>
        public TransportationNetwork GetTransportationNetworksForTransportLine(TransportLine transportLine, ResourceTypeEnum resource)
        {
            var foundRes = transportLineToNetwork.TryGetValue(transportLine, out var networks);
            if (!foundRes)
            {
                TransportationNetwork network = new TransportationNetwork();
                network.TransportLines.Add(transportLine);
                network.ResourceCarried = resource;
                networks = new List<TransportationNetwork>() { network };
                transportLineToNetwork.Add(transportLine, networks);
                transportationNetworks.Add(network);
            }
            return networks.Find(network => network.ResourceCarried == resource);
        }


        public void UpdateTransportationNetwork(TransportLine transportLine)
        {
            // Removing first detaches the line and splits the networks it joined, so re-adding it
            // tests intersections against its current segments.
            RemoveFromNetwork(transportLine);
            AddTransportLineToNetwork(transportLine);
        }

        /// <summary>
        /// Attempts to merge or create new TransportationNetwork
        /// instances to represent the TransportationNetworks that 
        /// resulted from adding the TransportLine parameter
        /// </summary>
        /// <param name="transportLine"></param>
        public void AddTransportLineToNetwork(TransportLine transportLine)
        {
            // Get the set of TransportationNetworks associated with the transportLine
            if (transportLine == null)
            {
                return;
            }
            
            List<TransportationNetwork> networksToMerge = new List<TransportationNetwork>();
            // Needs a line with a Depot whose static data lists the resources. Each resource is
            // handled on its own, so a line carrying two resources ends up in two networks.
            foreach (ResourceTypeEnum resourceType in transportLine.Depot.StaticData.ResourcesItCanCarry)
            {
                networksToMerge.Clear();

                foreach (var network in transportationNetworks)
                {
                    if (resourceType != network.ResourceCarried)
                    {
                        continue;
                    }

                    // The membership test catches a line already placed, for example by the lookup
                    // overload above, so it is not added twice.
                    if (network.TransportLines.Contains(transportLine) || network.Intersects(transportLine))
                    {
                        networksToMerge.Add(network);
                    }
                }

                // If the line intersects networks X and Y of the same resource, both are folded
                // into one new network that also contains the line.
                if (networksToMerge.Count > 1)
                {
                    MergeTransportNetworks(networksToMerge, transportLine);
                }
                else if (networksToMerge.Count == 1)
                {
                    // Skips a line already in the single matching network, leaving the mapping
                    // unchanged.
                    if (!networksToMerge[0].TransportLines.Contains(transportLine))
                    {
                        AddTransportLine(transportLine, networksToMerge[0]);
                    }
                }
                else if (networksToMerge.Count == 0)
                {
                    CreateTransportationNetwork(transportLine, resourceType);
                }
            }
        }

        public void RemoveFromNetwork(TransportLine transportLine)
        {
            // Works on the copied list, because RemoveTransportLine edits this line's map entry
            // during the loop.
            var networks = GetTransportationNetworksForTransportLine(transportLine);
            if (networks.Count <= 0)
                return;
            
            foreach (var network in networks)
            {
                RemoveTransportLine(transportLine, network);
                // Without the removed line the remaining lines may no longer all touch, so the
                // network is rebuilt from its intersecting groups.
                if (network.TransportLines.Count <= 0)
                {
                    transportationNetworks.Remove(network);
                }
                else
                    SplitNetwork(network);
            }

        }

        /// <summary>
        /// Adds a TransportLine to a given TransportationNetwork
        /// </summary>
        /// <param name="transportLine"></param>
        /// <param name="network"></param>
        private void AddTransportLine(TransportLine transportLine, TransportationNetwork network)
        {
            network.TransportLines.Add(transportLine);
            if (!transportLineToNetwork.ContainsKey(transportLine))
            {
                transportLineToNetwork.Add(transportLine, new List<TransportationNetwork>());
            }
            transportLineToNetwork[transportLine].Add(network);
        }
        
        /// <summary>
        /// Removes a TransportLine from a given TransportationNetwork
        /// </summary>
        /// <param name="transportLine"></param>
        /// <param name="network"></param>
        private void RemoveTransportLine(TransportLine transportLine, TransportationNetwork network)
        {
            // A line with no mapping is ignored entirely, so the resolution system is not asked to
            // revert it.
            if (!transportLineToNetwork.ContainsKey(transportLine))
                return;
            TransportLineResolutionSystem.RevertTransportLine(transportLine);
            transportLineToNetwork[transportLine].Remove(network);
            network.TransportLines.Remove(transportLine);
            // The map entry is dropped once the line is in no network, which makes the lookup
            // overload treat the line as new again.
            if (transportLineToNetwork[transportLine].Count <= 0)
            {
                transportLineToNetwork.Remove(transportLine);
            }
        }

        /// <summary>
        /// Creates a new TransportationNetwork from a given TransportLine
        /// </summary>
        /// <param name="transportLine"></param>
        private TransportationNetwork CreateTransportationNetwork(TransportLine transportLine, ResourceTypeEnum resource)
        {
            TransportationNetwork network = new TransportationNetwork();
            AddTransportLine(transportLine, network);
            network.ResourceCarried = resource;
            transportationNetworks.Add(network);
            return network;
        }

        /// <summary>
        /// Merges a list of TransportationNetworks into a single one
        /// </summary>
        /// <param name="networksToMerge"></param>
        /// <param name="addedTransportLine"></param>
        private void MergeTransportNetworks(List<TransportationNetwork> networksToMerge, TransportLine addedTransportLine)
        {
            if (networksToMerge.Count <= 0)
                return;
            // The new network is created and registered first, seeded with the added line, so the
            // Contains check below skips that line if it also belonged to a merged network.
            TransportationNetwork newNetwork = CreateTransportationNetwork(addedTransportLine, networksToMerge[0].ResourceCarried);
            foreach (var network in networksToMerge)
            {
                // The set is copied because RemoveTransportLine removes lines from
                // network.TransportLines while this loop runs. Every moved line goes through
                // RemoveTransportLine, so the resolution system reverts each of them.
                HashSet<TransportLine> set = new HashSet<TransportLine>(network.TransportLines);
                foreach (var transportLine in set)
                {
                    RemoveTransportLine(transportLine, network);
                    if (!newNetwork.TransportLines.Contains(transportLine))
                    {
                        AddTransportLine(transportLine, newNetwork);
                    }
                }

                RemoveNetwork(network);
            }
        }

        /// <summary>
        /// Compares all transports with all transports of a network
        /// and mounts a list of lists. This list of lists represents
        /// the transports that are closest to each other. We then
        /// iterate through this list of lists and iterate through
        /// each group and creates a new network with each list
        /// </summary>
        /// <param name="network"></param>
        private void SplitNetwork(TransportationNetwork network)
        {
            // Dictionary to store unique networks
            Dictionary<TransportLine, HashSet<TransportLine>> uniqueNetworks = new Dictionary<TransportLine, HashSet<TransportLine>>();
            // First pass: each line gets a group holding itself plus every later line it
            // intersects directly.
            var keyList = new List<TransportLine>(network.TransportLines);
            // Iterate through all pairs of transport lines
            for (int i = 0; i < keyList.Count; i++)
            {
                uniqueNetworks.Add(keyList[i], new HashSet<TransportLine>());
                uniqueNetworks[keyList[i]].Add(keyList[i]);
                for (int j = i; j < keyList.Count; j++)
                {
                    
                    if (keyList[i] == keyList[j])
                        continue;
                    if (TransportLine.Intersects(keyList[i], keyList[j]))
                    {
                        uniqueNetworks[keyList[i]].Add(keyList[j]);
                    }
                }
            }
            
            var intersectingPathKeys = uniqueNetworks.Keys.ToList();
            var keysToRemove = new List<TransportLine>();
            
            // Second pass: a group that overlaps a later group is folded into the first such group
            // and dropped. With A touching B and B touching C, the groups start as A={A,B},
            // B={B,C}, C={C}. A folds into B, giving {A,B,C}, and B then folds into C, leaving one
            // group under C.
            for (var i = 0; i < intersectingPathKeys.Count; i++)
            {
                for (var j = i; j < intersectingPathKeys.Count; j++)
                {
                    if (intersectingPathKeys[i] == intersectingPathKeys[j])
                        continue;
                    if (uniqueNetworks[intersectingPathKeys[i]].Overlaps(uniqueNetworks[intersectingPathKeys[j]]))
                    {
                        uniqueNetworks[intersectingPathKeys[j]].UnionWith( uniqueNetworks[intersectingPathKeys[i]]);
                        keysToRemove.Add(intersectingPathKeys[i]);
                        break;
                    }
                }
            }

            foreach (var key in keysToRemove)
            {
                uniqueNetworks.Remove(key);
            }

            // Each surviving group becomes a new network seeded with its key line; the old network
            // is replaced even when nothing was disconnected.
            foreach (var entry in uniqueNetworks)
            {
                var newNetwork = CreateTransportationNetwork(entry.Key, network.ResourceCarried);
                foreach (var otherTransportLine in entry.Value)
                {
                    if (otherTransportLine != entry.Key)
                    {
                        AddTransportLine(otherTransportLine, newNetwork);
                    }
                }
            }

            // Lines were added to the new networks without RemoveTransportLine, so their old
            // mapping to this network is cleared here instead.
            RemoveNetwork(network);
        }
        
        
        /// <summary>
        /// Removes a given network and removes that reference
        /// from any TransportLine that might reference it
        /// </summary>
        /// <param name="network"></param>
        private void RemoveNetwork(TransportationNetwork network)
        {
            // Lines left with an empty list keep their key in the map.
            transportationNetworks.Remove(network);
            foreach (var entry in transportLineToNetwork)
            {
                entry.Value.Remove(network);
            }
        }
    }
}
