using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths
{
    /// <summary>
    /// The PathNetwork class is the in game representation of all of the connections that can be followed between CityTiles.
    /// 
    /// Generally the network is created when the player is creating tiles (ie. Placing roads), so that the network can be kept up to date any time the player makes a change.
    /// 
    /// PathNodes
    /// Nodes are used to connect 2 lines, so the only connect T-Intersections and 4-way intersections, but do not connect turns or end of lines.
    /// 
    /// PathLink
    /// Links are essentially connections between nodes, and are not only connected along a straight line from node to node.
    /// So a link can be 2 nodes 4 infrastructures, or 2 nodes 5 infrastructure tiles for example.
    /// Generally a link length is measured by how many nodes it connects.
    /// </summary>
    public class PathNetwork
    {
        /// <summary>
        /// This dictionary holds the links that connect 2 pathnodes. The lists for each position are all of the links that connect the position (PathNode) to any directions reachable from there. 
        /// So for example if a T-Intersection is at position (0, 0), and you can travel North, East, and South from it, there would be 3 links in the list for that position in the dictionary.
        /// </summary>
        protected readonly Dictionary<TileIndex, List<PathLink>> network;
        /// <summary>
        /// This dictionary if the one responsible for containing all the nodes
        /// </summary>
        protected readonly Dictionary<TileIndex, PathNode> nodes;

        /// <summary>
        /// Default contructor to initialize our variables
        /// </summary>
        public PathNetwork()
        {
            // Every link is stored twice, once in the list of each end node's position, so either
            // end can find it. Nodes with no links have no entry here.
            network = new Dictionary<TileIndex, List<PathLink>>();
            // Keyed by the same TileIndex as the node's NodePosition, so lookups by tile and by
            // node agree.
            nodes = new Dictionary<TileIndex, PathNode>();
        }

        /// <summary>
        /// Gets the links that are connected to the node. Will return a copy of the links linked to this node.
        /// </summary>
        /// <param name="node">The node to fetch the linked points from</param>
        /// <returns>Copies of the links for the node</returns>
        public List<PathLink> GetLinks(PathNode node)
        {
            List<PathLink> links;

            // Callers get a copy so they can loop over it while RemoveLinkForNode edits the stored
            // list. A node with no links gives an empty list, never null.
            return network.TryGetValue(node.NodePosition, out links) ? new List<PathLink>(links) : new List<PathLink>();
        }

        /// <summary>
        /// Gets all of the links in the network.
        /// </summary>
        /// <returns>All of the links in the path network.</returns>
        public HashSet<PathLink> GetLinks()
        {
            // Each link sits in the lists of both its end nodes, so the set keeps it only once.
            var links = new HashSet<PathLink>();

            foreach (var link in network)
            {
                links.UnionWith(link.Value);
            }

            return links;
        }
        
        /// <summary>
        /// Gets the first PathNode that matches the index passed in.
        /// </summary>
        /// <param name="index">The TileIndex to match the nodes against.</param>
        /// <returns>The first node that matched the preent index, or null if no nodes match.</returns>
        public PathNode GetNode(TileIndex index)
        {
            PathNode node;
            // TryGetValue leaves node null when no node sits at the index, and that null is
            // returned.
            nodes.TryGetValue(index, out node);

            return node;
        }

        /// <summary>
        /// Loads a road network from the file system. 
        /// </summary>
        /// <param name="saveData">The serialized PathNetwork.</param>
        public void Load(PathNetworkSaveData saveData)
        {
            // Clearing first makes a load replace the network rather than merge into it, and keeps
            // the Add calls below from meeting keys already present.
            nodes.Clear();
            network.Clear();

            foreach (var link in saveData.Network)
            {
                TileIndex index = link.Key;

                // Only positions that have a link list in the save are restored as nodes. Each of
                // them needs a matching entry in saveData.Nodes.
                nodes.Add(index, saveData.Nodes[index]);
                network.Add(index, new List<PathLink>());
                // Copied into a new list so later edits to the network do not touch the save
                // data's list.
                network[index].AddRange(saveData.Network[index]);
            }
        }
        #region PathNode Stuff
        /// <summary>
        /// Used on underlaying classes to determine if they are valid for network updating.
        /// </summary>
        /// <param name="tile"></param>
        /// <returns></returns>
        public virtual bool IsValid(CityTile tile)
        {
            // The base network accepts every tile. Subclasses narrow this to their own
            // infrastructure type.
            return true;
        }

        /// <summary>
        /// The road composite type pertains to the type of network it is (ie. Road or Rail)
        /// </summary>
        public virtual InfrastructureCompositeType RoadCompositeType { get; set; }

        /// <summary>
        /// The list of nodes in the network
        /// Use sparingly, I dont want to do this a lot if not needed
        /// </summary>
        /// <returns>All of the nodes in the road network. Expensive, use sparingly.</returns>
        public ReadOnlyCollection<PathNode> GetNodes()
        {
            // A snapshot: nodes added or removed later do not show up in the returned collection.
            return nodes.Values.ToList().AsReadOnly();
        }

        /// <summary>
        /// The update network check determines what to do with a tile. The logic in this function is explained below:
        /// 
        /// If the tile is an end of line piece, we add it to the network. This is because generally a PathNode will never be an end of line, except for when someone is parked there.
        /// If the tile is something else
        ///     1. we remove that tiles reference from the network (ie. if the tile is a T-Intersection, there is a node for that point. We get rid of it and everything connected to it)
        ///     2. We check if there are *NodeToNode* links that need to be added. (I will explain this more in a second)
        /// 
        /// 
        /// NodeToNode Links
        /// The major thing to understand here is the difference between a PathLink and the position lists in the dictionary.
        /// 
        /// A link is a *NodeToNode* reference, so it only connects nodes that are the real corners/final destinations for a path network
        /// The position lists are essentially the list of all of the nodes that are connected at a given position.
        /// 
        /// Okay now that all that is explained, here is what the NodeToNode portion of the update network fucntion is doing.
        /// 
        /// Lets say you have a long straight road: 
        /// (0, 0) - (1, 0) - (2, 0) - (3, 0) - (4, 0) - (5, 0)
        /// 
        /// All intersections connect the road to nodes. If we only have the node at 5, we would have a link between 5 and 0 that contains all of the infrastructure points between, and also the position dictionary as normal.
        /// However when a user comes in and puts down a T-Intersection at 1, the link from 1 to 0 no longer exists, but we want our graph to stay connected (or else a unit could not move from 0 to 4)
        /// 
        /// Thus, we take the node at 1 and connect it to 5 with a link that connects it. Then we remove all references to 5 (our new link disconnected them, but they still exist as independant nodes attached to lists), as well as the node at 5.
        /// We then replace the node at 1 with a combination of d1 = (1, 0), d2 = distance from node at 1 to node at 5, and the stuff we would have gotten originally. 
        /// 
        /// So now we would have 2 links that exist in our graph: 
        /// link(0, 0) - (1, 0) = (0, 0), (1, 0) = [0] = 0
        /// link(1, 0) - (5, 0) = (1, 0), (5, 0) = [0] = 4
        /// </summary>
        /// <param name="tile">The tile we want to check for infrastruture updates</param>
        public virtual void UpdateNetwork(CityTile tile)
        {
            // End-of-line tiles become nodes with links in each open direction.
            if (InfrastructureUtil.IsEndOfLine(tile))
            {
                AddToNetwork(tile);
            }
            else
            {
                // Removal must come first so any node or link through this tile is gone before
                // MergePathLinks bridges the ends on either side of it.
                RemoveFromNetwork(tile);
                MergePathLinks(tile);
            }
        }

        /// <summary>
        /// This function will gut a tile from the network. 
        /// 1. If it is a node, it will remove the entire node & any links attached to it anywhere in the network. 
        /// 2. If it was simply on a link, it will remove it from any links on the network, disconnecting it from the parent link. (Turn it into a link graph if you want)
        /// 
        /// This is kind of obvious so I wont explain it more in depth, but it generally works pretty well since our network rarely has to call these subfunctions on its own.
        /// </summary>
        /// <param name="tile">Tile to be removed from the network.</param>
        public void RemoveFromNetwork(CityTile tile)
        {
            // A tile is either a node or lies somewhere inside one or more links. The two branches
            // below handle each case.
            PathNode nodeToRemove = GetNode(tile.CityIndex);

            if (nodeToRemove == null)
            {
                // Time to start looking for links that might have this tile in it.
                var affectedLinks = GetLinksForTile(tile);
                
                // Each affected link is dropped from both ends. An end left with no links is
                // removed as a node too.
                foreach (var node in affectedLinks)
                {
                    RemoveLinkForNode(node.FirstNode, node);
                    RemoveLinkForNode(node.SecondNode, node);
                }
            }
            else
            {
                // Deal with removing the links this tile had
                var links = GetLinks(nodeToRemove);

                foreach (var link in links)
                {
                    // Only the far end's list needs editing here, because this node's whole list
                    // is removed below.
                    var otherNode = link.FirstNode.NodePosition == nodeToRemove.NodePosition ? link.SecondNode : link.FirstNode;
                    RemoveLinkForNode(otherNode, link);
                }

                // The node was found by CityIndex, so CityIndex and NodePosition are the same key
                // in both dictionaries.
                nodes.Remove(tile.CityIndex);
                network.Remove(nodeToRemove.NodePosition);
            }
        }

        /// <summary>
        /// Adds a tile as a node into the network.
        /// In addition this function removes any links that tile was a part of, and establishes a new link(s) ending in the tile node.
        /// Checking in every direction might seem redundant because the user can only really be creating nodes one direction at a time, but this does not change anything if it runs through all 4 directions. 
        /// Intersections:
        /// When the tile is a T-Intersection or a 4-way intersection, any link that passes through the tile is dropped from the network, since the new node splits it.
        /// </summary>
        /// <param name="tile">The tile to convert to a node.</param>
        private void AddToNetwork(CityTile tile)
        {
            // Clearing the tile first means AddNode below never meets a node already at this
            // index.
            RemoveFromNetwork(tile);

            // The node is added before the None check, so a tile with no connections still becomes
            // a node with no links.
            PathNode node = AddNode(tile.CityIndex);
            var connectionType = tile.InfrastructureConnectionType;

            if (connectionType == InfrastructureConnectionType.None) { return; }

            if (connectionType.IsTIntersection() || connectionType.Is4WayIntersection())
            {
                // This intersection splits any links that pass through it, so drop those links.
                var links = new List<PathLink>(GetLinks());

                foreach (var link in links)
                {
                    // GetCityTiles walks every tile of every link, so this costs the total length
                    // of all links.
                    if (PathNetworkUtil.GetCityTiles(link).Contains(tile))
                    {
                        // The link is taken out of both endpoint lists directly. Empty lists and
                        // their nodes are left in place here.
                        network[link.FirstNode.NodePosition].Remove(link);
                        network[link.SecondNode.NodePosition].Remove(link);
                    }
                }
            }
            

            // One link per open direction, so at most four links for a 4-way intersection.
            if (connectionType.CanTravelInDirection(DirectionType.North))
            {
                CreatePathLink(tile, node, DirectionType.North);
            }

            if (connectionType.CanTravelInDirection(DirectionType.East))
            {
                CreatePathLink(tile, node, DirectionType.East);
            }

            if (connectionType.CanTravelInDirection(DirectionType.South))
            {
                CreatePathLink(tile, node, DirectionType.South);
            }

            if (connectionType.CanTravelInDirection(DirectionType.West))
            {
                CreatePathLink(tile, node, DirectionType.West);
            }
        }

        /// <summary>
        /// This function is the one handles the NodeToNode links as described above. This function only runs on tiles that are not end of line tiles.
        /// </summary>
        /// <param name="tile"></param>
        void MergePathLinks(CityTile tile)
        {
            //On the vertical axis
            PathNode vertNode1 = null;
            // Nodes are created as soon as an end is found, before the link test below. A node can
            // therefore be left with no links.
            PathNode vertNode2 = null;
            CityTile upEndOfLineTile = InfrastructureUtil.FindEndOfLineNeighbour(tile, DirectionType.North, RoadCompositeType);
            
            if (upEndOfLineTile != null && IsValid(upEndOfLineTile))
            {
                vertNode1 = GetOrCreateNode(upEndOfLineTile.CityIndex);
            }
            
            CityTile downEndOfLineTile = InfrastructureUtil.FindEndOfLineNeighbour(tile, DirectionType.South, RoadCompositeType);
            
            if (downEndOfLineTile != null && IsValid(downEndOfLineTile))
            {
                vertNode2 = GetOrCreateNode(downEndOfLineTile.CityIndex);
            }
            
            // Bridge only when both ends exist, are not already linked, and the tile passes
            // straight through north to south. A turn leaves this axis unbridged.
            if (vertNode1 != null && vertNode2 != null && !LinkExists(vertNode1, vertNode2) && tile.InfrastructureConnectionType.CanTravelInDirection(DirectionType.North) && tile.InfrastructureConnectionType.CanTravelInDirection(DirectionType.South))
            {
                AddPathLink(vertNode1, vertNode2);
            }

            //On the horizontal axis
            PathNode horiNode1 = null;
            PathNode horiNode2 = null;
            CityTile leftEndOfLineTile = InfrastructureUtil.FindEndOfLineNeighbour(tile, DirectionType.West, RoadCompositeType);
            
            if (leftEndOfLineTile != null && IsValid(leftEndOfLineTile))
            {
                horiNode1 = GetOrCreateNode(leftEndOfLineTile.CityIndex);
            }
            
            CityTile rightEndOfLineTile = InfrastructureUtil.FindEndOfLineNeighbour(tile, DirectionType.East, RoadCompositeType);
            
            if (rightEndOfLineTile != null && IsValid(rightEndOfLineTile))
            {
                horiNode2 = GetOrCreateNode(rightEndOfLineTile.CityIndex);
            }
            
            // Same rule on the west–east axis. A T-intersection can bridge one axis and not the
            // other.
            if (horiNode1 != null && horiNode2 != null && !LinkExists(horiNode1, horiNode2) && tile.InfrastructureConnectionType.CanTravelInDirection(DirectionType.West) && tile.InfrastructureConnectionType.CanTravelInDirection(DirectionType.East))
            {
                AddPathLink(horiNode1, horiNode2);
            }
        }

        /// <summary>
        /// This is just a basic helper function to take out some redundancy in the AddToNetwork part of the code.
        /// 
        /// It attempts to fetch the tile in the direction that the supplied tile is going. If there is tile it is then added as a node. From there, a link is added connecting the tile supplied with the newly created node.
        /// </summary>
        /// <param name="tile">The tile the pathing is going to</param>
        /// <param name="node">The end of the pathing</param>
        /// <param name="direction">the direction in grid space that the link is going to</param>
        void CreatePathLink(CityTile tile, PathNode node, DirectionType direction)
        {
            // No end found, or an end of another infrastructure type, means no link in this
            // direction.
            CityTile otherEndOfLineTile = InfrastructureUtil.FindEndOfLineNeighbour(tile, direction, RoadCompositeType);
            
            if (otherEndOfLineTile == null || !IsValid(otherEndOfLineTile))
            {
                return;
            }
            
            PathNode otherNode = GetNode(otherEndOfLineTile.CityIndex);
            
            // An existing node is reused so AddNode does not try to add a second node at this
            // index.
            if (otherNode == null)
            {
                otherNode = AddNode(otherEndOfLineTile.CityIndex);
            }

            AddPathLink(node, otherNode);
        }

        /// <summary>
        /// Removes a link from the node's link list. This will also remove any empty lists in the dictionary, and any nodes that do not have links attached.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="link"></param>
        void RemoveLinkForNode(PathNode node, PathLink link)
        {
            // A node with no links has no list, so there is nothing to remove.
            if (!network.ContainsKey(node.NodePosition)) { return; }

            network[node.NodePosition].Remove(link);

            // If this node does not have any links, there is no change from it being an end of line. Delete it.
            if (network[node.NodePosition].Count <= 0)
            {
                // Node and list go together, so a node left with no links disappears from both
                // dictionaries.
                network.Remove(node.NodePosition);
                nodes.Remove(node.NodePosition);
            }
        }

        /// <summary>
        /// Given the tile, find all of the links that that tile contains
        /// </summary>
        /// <param name="tile">The tile to search for its location in links.</param>
        /// <returns>All of the locations that contain the supplied tile any of their nodes.</returns>
        HashSet<PathLink> GetLinksForTile(CityTile tile)
        {
            // Scans every link and walks all of its tiles. The cost grows with the total length of
            // the network.
            var affectedLinks = new HashSet<PathLink>();

            foreach (var link in GetLinks())
            {
                List<CityTile> tiles = PathNetworkUtil.GetCityTiles(link);

                if (tiles.Contains(tile))
                {
                    affectedLinks.Add(link);
                }
            }

            return affectedLinks;
        }

        /// <summary>
        /// Utility function to check if a link exists.
        /// </summary>
        /// <param name="firstNode">One of the nodes to search for</param>
        /// <param name="secondNode">One of the nodes to search for</param>
        /// <returns>true  if a link exists between the nodes false if otherwise</returns>
        public bool LinkExists(PathNode firstNode, PathNode secondNode)
        {
            // Only firstNode's list is searched, since any link between the two is stored under
            // both ends.
            var lookForLinks = GetLinks(firstNode);

            foreach (var link in lookForLinks)
            {
                // Links carry no direction, so both orderings of the pair are checked.
                if (link.FirstNode.NodePosition.Equals(firstNode.NodePosition))
                {
                    if (link.SecondNode.NodePosition.Equals(secondNode.NodePosition))
                    {
                        return true;
                    }
                }
                if (link.FirstNode.NodePosition.Equals(secondNode.NodePosition))
                {
                    if (link.SecondNode.NodePosition.Equals(firstNode.NodePosition))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Takes 2 nodes, calculates the distance between them and makes a link to the network.
        /// </summary>
        /// <param name="firstNode">A node in the network graph.</param>
        /// <param name="secondNode">A node in the network graph.</param>
        void AddPathLink(PathNode firstNode, PathNode secondNode)
        {
            // A null node is logged and no link is made, so the network is left unchanged.
            if (firstNode == null || secondNode == null)
            {
                Core.Debugging.DebugTools.LogError("Null node passed to AddPathLink!");
                return;
            }

            // The stored length depends only on the two node positions, not on the tiles between
            // them.
            PathLink link = new PathLink(firstNode, secondNode,
                InfrastructureUtil.CalculateDistance(firstNode.NodePosition, secondNode.NodePosition));

            // Lists are created only when a node gets its first link.
            if (!network.ContainsKey(firstNode.NodePosition))
            {
                network.Add(firstNode.NodePosition, new List<PathLink>());
            }

            // The same link instance goes into both lists. GetLinks() and LinkExists rely on this.
            network[firstNode.NodePosition].Add(link);

            if (!network.ContainsKey(secondNode.NodePosition))
            {
                network.Add(secondNode.NodePosition, new List<PathLink>());
            }

            network[secondNode.NodePosition].Add(link);
        }

        /// <summary>
        /// If the node exists, return it, otherwise create it and return it
        /// </summary>
        /// <param name="position">The position of the node on the grid in question</param>
        /// <returns>A node that was either retrieved from the network graph or created and added to it. Either or we have the node for you!</returns>
        PathNode GetOrCreateNode(TileIndex position)
        {
            PathNode node = GetNode(position);

            // Uses the existing node when there is one, so AddNode is never asked to duplicate a
            // key.
            return node ?? AddNode(position);
        }

        /// <summary>
        /// Creates a basic node at the position requested and adds it to the network graph.
        /// </summary>
        /// <param name="index">The position on the grid space to add</param>
        /// <returns>The node that was created if you need to get information about it.</returns>
        PathNode AddNode(TileIndex index)
        {
            PathNode node = new PathNode(index);
            // Dictionary.Add throws if a node already exists at the index, so callers must check
            // first. No link list is created here.
            nodes.Add(index, node);

            return node;
        }

        /// <summary>
        /// Attempts to get a link between the nodes.
        /// </summary>
        /// <param name="firstNode">first node</param>
        /// <param name="secondNode">second node</param>
        /// <returns>the link inbetween the requested nodes.</returns>
        public PathLink GetLink(PathNode firstNode, PathNode secondNode)
        {
            // Returns null when the two nodes share no link. Either argument order finds the same
            // link.
            var links = GetLinks(firstNode);

            return links.FirstOrDefault(link => (link.FirstNode.NodePosition == firstNode.NodePosition && link.SecondNode.NodePosition == secondNode.NodePosition) ||
                                                (link.SecondNode.NodePosition == firstNode.NodePosition && link.FirstNode.NodePosition == secondNode.NodePosition));
        }
        #endregion
    }
}
