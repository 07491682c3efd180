/*
 * Lets the player edit the transport line of one selected depot tile by tile, and draws that line
 * alongside the lines of other depots. SetDepot takes a snapshot of the depot's current tiles and
 * sectors and loads its routes into an edit set. AddCityTile and RemoveCityTile then rebuild the
 * line's segments. When a tile's end-point status changes, it is queued in addedEndOfLineTiles or
 * removedEndOfLineTiles. RemoveInvalidSegments and AddNewSegments consume and clear those queues.
 * SaveChanges pushes the result to the city's tile, sector and network managers, and RevertChanges
 * rebuilds the snapshot. ClearDataAndUnselectDepot ends the session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects.ColorCodes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    /// <summary>
    /// Singleton that holds the edit session for whichever depot SetDepot last received. Every
    /// editing method reads SelectedDepot.TransportLine, so none of them can be used before a depot
    /// is set.
    /// </summary>
    public class TransportLineEditor : BaseSingleton<TransportLineEditor>
    {
        /// <summary>
        /// Maps each tile on an unselected, visible depot's routes to the directions those routes
        /// use through it. It is rebuilt on every draw and used only to detect overlaps.
        /// </summary>
        private Dictionary<CityTile, HashSet<DirectionType>> allTilesWithLines;
        /// <summary>
        /// Tiles where two unselected depots' routes share a direction. They are drawn once in the
        /// overlap colour and skipped when each depot's own line is drawn.
        /// </summary>
        private HashSet<CityTile> tilesWithOverlappingTransportLines;

        /// <summary>
        /// Tiles of the selected depot's routes, including ones not yet connected to the depot.
        /// End-point checks and segment building all test membership here.
        /// </summary>
        private HashSet<CityTile> tilesBeingEdited;

        // The end of each line being edited
        private HashSet<CityTile> endOfLineTiles;

        // A set of all connected tiles that are part of the selected depot's transport line
        // (and therefore because so, are sectors that have access to the transport line)
        private HashSet<CityTile> allConnectedTiles;

        // Used to add/remove segments as a list, because the hashset gets modified when iterated
        private List<CityTile> addedEndOfLineTiles;
        private List<CityTile> removedEndOfLineTiles;
        /// <summary>
        /// Every renderer drawn during this session, kept so ClearLineRenderers can hand them all
        /// back to the renderer manager.
        /// </summary>
        private HashSet<TransportLineRenderer> transportLineRenderers;

        // Used to determine the getting rid of stale data if tiles/sectors are removed from line
        private HashSet<CityTile> oldCityTiles;
        private List<Sector> oldSectors;

        /// <summary>
        /// Owned by this editor: it is created in Initialize and disposed in DestroySingleton.
        /// </summary>
        private TransportLineResourceVisualSystem resourceVisualSystem;

        public Depot SelectedDepot { get; private set; }

        public List<Depot> UnselectedDepots { get; private set; }

        /// <summary>
        /// Counts edited tiles, not segments or connected tiles.
        /// </summary>
        public int LineLength => tilesBeingEdited.Count;

        /// <summary>
        /// Used for visibility filtering only when no depot is selected; null or empty hides every
        /// other depot's lines.
        /// </summary>
        public List<ResourceTypeEnum> DisplayedResourceType { get; set; }

        /// <summary>
        /// Allocates every collection once, so later methods can clear them instead of
        /// reallocating.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            allConnectedTiles = new HashSet<CityTile>();
            tilesBeingEdited = new HashSet<CityTile>();
            endOfLineTiles = new HashSet<CityTile>();
            allTilesWithLines = new Dictionary<CityTile, HashSet<DirectionType>>();
            tilesWithOverlappingTransportLines = new HashSet<CityTile>();
            addedEndOfLineTiles = new List<CityTile>();
            removedEndOfLineTiles = new List<CityTile>();
            oldCityTiles = new HashSet<CityTile>();
            oldSectors = new List<Sector>();
            transportLineRenderers = new HashSet<TransportLineRenderer>();
            
            UnselectedDepots = new List<Depot>();

            resourceVisualSystem = new TransportLineResourceVisualSystem();
        }

        public override void DestroySingleton()
        {
            base.DestroySingleton();

            resourceVisualSystem.Dispose();
        }

        /// <summary>
        /// A null depot is ignored and leaves the current session as it is. The order below
        /// matters: SelectedDepot is assigned before RefreshUnselectedDepots so that it is left out
        /// of the unselected list, and the old renderers are cleared before the new routes load.
        /// </summary>
        public void SetDepot(Depot depot)
        {
            if (depot == null)
            {
                return;
            }

            SelectedDepot = depot;

            SelectedDepot.ShowDefaultTint();
            
            resourceVisualSystem.AssignDepot(depot);

            RefreshUnselectedDepots();

            ClearLineRenderers();

            LoadExistingRoutes();
        }

        /// <summary>
        /// Rebuilds the list from every depot in the city, minus the selected one if there is one.
        /// </summary>
        private void RefreshUnselectedDepots()
        {
            UnselectedDepots.Clear();
            
            UnselectedDepots.AddRange(City.Instance.EntityCollection.Depots);

            if (SelectedDepot != null)
            {
                UnselectedDepots.Remove(SelectedDepot);
            }
        }

        /// <summary>
        /// Restores the depot's vehicles and tint, then refreshes the list so the former selection
        /// shows as an unselected depot again.
        /// </summary>
        public void ClearDataAndUnselectDepot()
        {
            if (SelectedDepot != null)
            {
                SelectedDepot.ShowVehicles();
                SelectedDepot.ClearTint();

                SelectedDepot = null;

                RefreshUnselectedDepots();
            }

            ClearLineRenderers();

            // The edit set is dropped, not cleared. LoadExistingRoutes assigns a fresh set when
            // the next depot with a line is selected.
            tilesBeingEdited = null;

            endOfLineTiles.Clear();
            addedEndOfLineTiles.Clear();
            removedEndOfLineTiles.Clear();
            allConnectedTiles.Clear();
            
            resourceVisualSystem.EndDisplay();
        }

        public void ClearLineRenderers()
        {
            City.Instance.TransportLineRendererManager.ResetTransportLineRenderers(transportLineRenderers);
        }

        public bool ContainsTile(CityTile tile)
        {
            return tilesBeingEdited.Contains(tile);
        }

        /// <summary>
        /// The tile must already be in tilesBeingEdited before UpdateEndPoints runs, because the
        /// end-of-line checks look it up there. RemoveInvalidSegments then drops segments whose
        /// ends stopped being end points, and new segments are built last.
        /// </summary>
        public void AddCityTile(CityTile tile)
        {
            tilesBeingEdited.Add(tile);

            // Setting and removing end points
            UpdateEndPoints(tile);

            // Remove segments that are no longer valid
            RemoveInvalidSegments();

            CreateNewTransportLineSegments(tile);
        }

        /// <summary>
        /// Does nothing when the tile was not being edited. Removing an interior tile splits the
        /// segment that runs through it. Removing an end tile queues it so that every segment
        /// starting or ending there is discarded. The neighbours are then re-evaluated, and any
        /// that became end points get fresh segments.
        /// </summary>
        public void RemoveCityTile(CityTile tile)
        {
            if (tilesBeingEdited.Remove(tile))
            {
                if (endOfLineTiles.Contains(tile) == false)
                {
                    // If this tile is not an end point
                    // Then split the line using this tile
                    SelectedDepot.TransportLine.SplitSegment(tile);
                }
                else
                {
                    if (endOfLineTiles.Remove(tile))
                    {
                        if (removedEndOfLineTiles.Contains(tile) == false)
                        {
                            removedEndOfLineTiles.Add(tile);
                        }
                    }
                }

                UpdateNeighbours(tile);

                RemoveInvalidSegments();

                AddNewSegments();
            }
        }

        /// <summary>
        /// Replaces allConnectedTiles with the edited tiles reachable from the depot, as
        /// TransportLineUtils reports them. RemoveDisconnectedTiles and segment creation depend on
        /// this being current.
        /// </summary>
        public void UpdateConnectedTiles()
        {
            allConnectedTiles = TransportLineUtils.GetConnectedTiles(SelectedDepot, tilesBeingEdited);
        }

        /// <summary>
        /// Relies on allConnectedTiles and the segments' IsConnectedToDepot flags being up to date,
        /// so UpdateConnectedTiles and UpdateTransportLineConnectionStatus should run first.
        /// </summary>
        public void RemoveDisconnectedTiles()
        {
            tilesBeingEdited.RemoveWhere(tile => allConnectedTiles.Contains(tile) == false);
            SelectedDepot.TransportLine.Segments.RemoveAll(segment => segment.IsConnectedToDepot == false);
        }

        public void UpdateTransportLineConnectionStatus()
        {
            TransportLineUtils.UpdateTransportLineConnectionStatus(SelectedDepot.TransportLine, allConnectedTiles);
        }

        /// <summary>
        /// ExceptWith changes oldCityTiles in place, so from here on it holds only the tiles that
        /// were on the line at load time and are not on it now. Those tiles and the sectors no
        /// longer adjacent are detached first. The line is then re-registered with its current
        /// tiles and sectors before the network and path updates run.
        /// </summary>
        public void SaveChanges()
        {
            oldCityTiles.ExceptWith(SelectedDepot.TransportLine.GetCityTiles());

            foreach (CityTile tile in oldCityTiles)
            {
                City.Instance.EntityCollection.RemoveTransportLineForTile(SelectedDepot.TransportLine, tile);
            }

            foreach (Sector sector in oldSectors)
            {
                if (SelectedDepot.TransportLine.AdjacentSectors.Contains(sector) == false)
                {
                    City.Instance.SectorManager.RemoveTransportLineForSector(sector, SelectedDepot.TransportLine);
                }
            }

            City.Instance.EntityCollection.AddTransportLineToTiles(SelectedDepot.TransportLine);
            City.Instance.SectorManager.AddTransportLineToSectors(SelectedDepot.TransportLine);
            City.Instance.TransportNetworkManager.UpdateTransportationNetwork(SelectedDepot.TransportLine);

            TransportLineResolutionSystem.ResolveTransportLines(new List<TransportLine> {SelectedDepot.TransportLine});
            SelectedDepot.UpdatePathNetwork();

            EventRelay.Dispatch<TransportLineEvent>(TransportLineEvent.LineEditComplete,
                SelectedDepot.StaticData.TransportFamily);
        }

        /// <summary>
        /// Removes every current line tile through RemoveCityTile, re-adds the tiles in
        /// oldCityTiles through AddCityTile, and then recomputes the line's sectors.
        /// </summary>
        public void RevertChanges()
        {
            // Reset the existing line
            foreach (CityTile tile in SelectedDepot.TransportLine.GetCityTiles())
            {
                RemoveCityTile(tile);
            }

            // Add the old tiles back
            foreach (CityTile tile in oldCityTiles)
            {
                AddCityTile(tile);
            }

            SelectedDepot.TransportLine.UpdateSectors();

            EventRelay.Dispatch<TransportLineEvent>(TransportLineEvent.LineEditComplete,
                SelectedDepot.StaticData.TransportFamily);
            
            resourceVisualSystem.EndDisplay();
        }

        /// <summary>
        /// Breadth-first walk from an arbitrary edited tile. It follows only directions the tile is
        /// connected in and only into edited tiles. The line is valid when the walk reaches every
        /// edited tile, meaning the tiles form one piece. For example, with A and B connected and C
        /// isolated, the walk visits 2 of 3 tiles and returns false. An empty set logs an error and
        /// returns false.
        /// </summary>
        public bool ValidateTransportLine()
        {
            if (tilesBeingEdited.Count == 0)
            {
                DebugTools.LogError("Trying to validate no tiles being edited!");

                return false;
            }

            HashSet<CityTile> visitedEditedTiles = new HashSet<CityTile>();

            List<CityTile> stack = new List<CityTile>(5)
            {
                tilesBeingEdited.First()
            };

            do
            {
                // Taking from the front makes this list a queue. A tile can be queued twice before
                // it is visited, but the visited set counts it once.
                CityTile currentTile = stack[0];
                stack.RemoveAt(0);
                
                visitedEditedTiles.Add(currentTile);
                
                List<CityTile> unvisitedNeighbors = GetUnvisitedConnectedNeighbors(currentTile, visitedEditedTiles);

                if (unvisitedNeighbors.Count > 0)
                {
                    stack.AddRange(unvisitedNeighbors);
                }
            } while (stack.Count > 0);

            return visitedEditedTiles.Count == tilesBeingEdited.Count;
        }

        /// <summary>
        /// Collects the unvisited connected neighbours in the order north, south, east, west;
        /// directions without such a neighbour are skipped.
        /// </summary>
        private List<CityTile> GetUnvisitedConnectedNeighbors(CityTile sourceTile, HashSet<CityTile> visitedEditedTiles)
        {
            List<CityTile> unvisitedConnectedNeighbors = new List<CityTile>();

            CityTile northTile = GetUnvisitedConnectedNeighbor(sourceTile, visitedEditedTiles, DirectionType.North);
            CityTile southTile = GetUnvisitedConnectedNeighbor(sourceTile, visitedEditedTiles, DirectionType.South);
            CityTile eastTile = GetUnvisitedConnectedNeighbor(sourceTile, visitedEditedTiles, DirectionType.East);
            CityTile westTile = GetUnvisitedConnectedNeighbor(sourceTile, visitedEditedTiles, DirectionType.West);

            if (northTile != null)
            {
                unvisitedConnectedNeighbors.Add(northTile);
            }

            if (southTile != null)
            {
                unvisitedConnectedNeighbors.Add(southTile);
            }

            if (eastTile != null)
            {
                unvisitedConnectedNeighbors.Add(eastTile);
            }

            if (westTile != null)
            {
                unvisitedConnectedNeighbors.Add(westTile);
            }

            return unvisitedConnectedNeighbors;
        }

        private CityTile GetUnvisitedConnectedNeighbor(CityTile sourceTile, HashSet<CityTile> visitedEditedTiles,
            DirectionType direction)
        {
            // A neighbour qualifies only when the source tile is connected toward it, it is in the
            // edit set and the walk has not yet visited it.
            CityTile tileInDirection = sourceTile.GetNeighbour(direction);

            return sourceTile.IsConnectedInDirection(direction) && tilesBeingEdited.Contains(tileInDirection) &&
                   visitedEditedTiles.Contains(tileInDirection) == false
                ? tileInDirection
                : null;
        }

        // Load all routes to this depot and update the transport line editor
        private void LoadExistingRoutes()
        {
            // Without a depot or a line there is nothing to load. In that case the previous edit
            // set and snapshots stay as they were.
            if (SelectedDepot == null || SelectedDepot.TransportLine == null)
            {
                return;
            }

            TransportLine line = SelectedDepot.TransportLine;
            // Snapshot of the line as it stands now. SaveChanges uses it to detach tiles and
            // sectors that were dropped, and RevertChanges uses it to rebuild the line.
            oldSectors = line.AdjacentSectors.ToList();
            oldCityTiles = new HashSet<CityTile>(line.GetCityTiles());

            // Store all tiles of all routes to this depot which are being edited
            tilesBeingEdited = SelectedDepot.GetAllRouteTiles();

            UpdateConnectedTiles();

            // Populate the endOfLineTiles based on the current transportline segments
            endOfLineTiles.Clear();

            // Each segment's start and end index is looked up in the city tile grid by x and y.
            // Both ends become end points; a tile shared by two segments is stored once.
            for (int i = 0, count = line.Segments.Count; i < count; i++)
            {
                TransportLineSegment segment = line.Segments[i];

                CityTile startTile = City.Instance.TileCollection[segment.StartIndex.x, segment.StartIndex.y];
                CityTile endTile = City.Instance.TileCollection[segment.EndIndex.x, segment.EndIndex.y];

                endOfLineTiles.Add(startTile);
                endOfLineTiles.Add(endTile);
            }

            // Clears stale queued end points so the next AddCityTile does not rebuild segments for
            // them.
            addedEndOfLineTiles.Clear();
        }

        // Update whether this tile is the end of a line
        private void UpdateEndPoints(CityTile tile, bool updateNeighboursEndPointStatus = true)
        {
            // A straight north–south or west–east tile becomes an end point only when IsEndOfLine
            // says so. Any other connection type always does. A tile is queued in
            // addedEndOfLineTiles only when it is newly added to endOfLineTiles. This method never
            // removes end points; UpdateNeighbours and RemoveCityTile do that.
            if (tile.InfrastructureConnectionType is InfrastructureConnectionType.StraightNS
                or InfrastructureConnectionType.StraightWE)
            {
                if (TransportLineUtils.IsEndOfLine(tilesBeingEdited, tile) && endOfLineTiles.Add(tile))
                {
                    if (addedEndOfLineTiles.Contains(tile) == false)
                    {
                        addedEndOfLineTiles.Add(tile);
                    }
                }
            }
            else
            {
                // If tile is not a straight piece, then it is always an end point
                if (endOfLineTiles.Add(tile))
                {
                    if (addedEndOfLineTiles.Contains(tile) == false)
                    {
                        addedEndOfLineTiles.Add(tile);
                    }
                }
            }

            // Neighbours are updated with this flag set to false, so re-evaluation reaches only
            // the ring of direct neighbours and does not recurse.
            if (updateNeighboursEndPointStatus == false)
            {
                return;
            }

            // Update neighbours when adding tiles
            UpdateNeighbours(tile);
        }

        /// <summary>
        /// Re-evaluates each edited neighbour. First it may become an end point. Then, if
        /// IsEndOfLine rejects it, it is taken out of endOfLineTiles whatever its connection type
        /// and queued so that its segments are discarded. Neighbours outside the edit set are
        /// ignored.
        /// </summary>
        private void UpdateNeighbours(CityTile tile)
        {
            List<CityTile> neighbours = tile.GetNeighbours();

            foreach (CityTile neighbour in neighbours)
            {
                if (tilesBeingEdited.Contains(neighbour) == false)
                {
                    continue;
                }

                UpdateEndPoints(neighbour, false);

                // It's possible neighbours are disconnected so we need to recheck the neighbours as
                // there may be end points we missed
                if (TransportLineUtils.IsEndOfLine(tilesBeingEdited, neighbour) == false &&
                    endOfLineTiles.Remove(neighbour))
                {
                    if (removedEndOfLineTiles.Contains(neighbour) == false)
                    {
                        removedEndOfLineTiles.Add(neighbour);
                    }
                }
            }
        }

        /// <summary>
        /// For each queued tile, deletes every segment that starts or ends at the tile's CityIndex.
        /// The inner loop runs backwards so RemoveAt does not skip the next segment. The queue is
        /// cleared afterwards, so each tile is processed once.
        /// </summary>
        private void RemoveInvalidSegments()
        {
            Vector2Int index;
            int tileCount = removedEndOfLineTiles.Count;

            for (int i = 0; i < tileCount; i++)
            {
                CityTile tile = removedEndOfLineTiles[i];
                index = tile.CityIndex;

                for (int j = SelectedDepot.TransportLine.Segments.Count - 1; j >= 0; j--)
                {
                    if (SelectedDepot.TransportLine.Segments[j].StartIndex == index ||
                        SelectedDepot.TransportLine.Segments[j].EndIndex == index)
                    {
                        SelectedDepot.TransportLine.Segments.RemoveAt(j);
                    }
                }
            }

            removedEndOfLineTiles.Clear();
        }

        /// <summary>
        /// An added tile that produced no new end points lies inside an existing run. Its two sides
        /// are joined into one segment instead of new segments being started from it.
        /// </summary>
        private void CreateNewTransportLineSegments(CityTile tile)
        {
            // No new end points added - check if this tile was added between other edited tiles
            // in which case we merge the existing segments
            if (addedEndOfLineTiles.Count <= 0)
            {
                MergeExistingSegments(tile);

                return;
            }

            AddNewSegments();
        }

        /// <summary>
        /// For each queued end point, walks out in each direction its connection type allows where
        /// the neighbour is being edited. It creates one segment from the tile to the end-of-line
        /// tile found that way. Tiles with no connection type are skipped, and the queue is cleared
        /// at the end.
        /// </summary>
        private void AddNewSegments()
        {
            for (int i = 0, count = addedEndOfLineTiles.Count; i < count; i++)
            {
                CityTile tile = addedEndOfLineTiles[i];
                InfrastructureConnectionType connectionType = tile.InfrastructureConnectionType;

                if (connectionType == InfrastructureConnectionType.None)
                {
                    continue;
                }

                // Remove the segment we already made
                // E.g. U-U split by a T should become two L-U tracks split at T, not contain the U-U segment anymore
                if (connectionType.IsTIntersection())
                {
                    // Iterates over a copy because segments are removed from the live list inside
                    // the loop.
                    List<TransportLineSegment> segments = new List<TransportLineSegment>(
                        SelectedDepot.TransportLine.Segments);

                    foreach (TransportLineSegment segment in segments)
                    {
                        if (segment.GetCityTiles().Contains(tile))
                        {
                            SelectedDepot.TransportLine.Segments.Remove(segment);
                        }
                    }
                }

                if (connectionType.CanTravelInDirection(DirectionType.North) &&
                    tilesBeingEdited.Contains(tile.GetNeighbour(DirectionType.North)))
                {
                    CreateTransportLineSegment(tile,
                        TransportLineUtils.FindEndOfLineNeighbour(tilesBeingEdited, tile, DirectionType.North));
                }

                if (connectionType.CanTravelInDirection(DirectionType.East) &&
                    tilesBeingEdited.Contains(tile.GetNeighbour(DirectionType.East)))
                {
                    CreateTransportLineSegment(tile,
                        TransportLineUtils.FindEndOfLineNeighbour(tilesBeingEdited, tile, DirectionType.East));
                }

                if (connectionType.CanTravelInDirection(DirectionType.South) &&
                    tilesBeingEdited.Contains(tile.GetNeighbour(DirectionType.South)))
                {
                    CreateTransportLineSegment(tile,
                        TransportLineUtils.FindEndOfLineNeighbour(tilesBeingEdited, tile, DirectionType.South));
                }

                if (connectionType.CanTravelInDirection(DirectionType.West) &&
                    tilesBeingEdited.Contains(tile.GetNeighbour(DirectionType.West)))
                {
                    CreateTransportLineSegment(tile,
                        TransportLineUtils.FindEndOfLineNeighbour(tilesBeingEdited, tile, DirectionType.West));
                }
            }

            addedEndOfLineTiles.Clear();
        }

        /// <summary>
        /// Joins the two sides through the tile, once for north–south and once for west–east. This
        /// happens only when both neighbours on that axis are edited, an end-of-line tile is found
        /// each way, and the tile's connection type allows both directions. A crossing tile can
        /// therefore produce two segments.
        /// </summary>
        private void MergeExistingSegments(CityTile tile)
        {
            if (tilesBeingEdited.Contains(tile.GetNeighbour(DirectionType.North)) &&
                tilesBeingEdited.Contains(tile.GetNeighbour(DirectionType.South)))
            {
                CityTile north = TransportLineUtils.FindEndOfLineNeighbour(tilesBeingEdited, tile,
                    DirectionType.North);

                CityTile south = TransportLineUtils.FindEndOfLineNeighbour(tilesBeingEdited, tile,
                    DirectionType.South);

                if (north != null && south != null &&
                    tile.InfrastructureConnectionType.CanTravelInDirection(DirectionType.North) &&
                    tile.InfrastructureConnectionType.CanTravelInDirection(DirectionType.South))
                {
                    CreateTransportLineSegment(north, south);
                }
            }

            if (tilesBeingEdited.Contains(tile.GetNeighbour(DirectionType.West)) &&
                tilesBeingEdited.Contains(tile.GetNeighbour(DirectionType.East)))
            {
                CityTile west = TransportLineUtils.FindEndOfLineNeighbour(tilesBeingEdited, tile,
                    DirectionType.West);

                CityTile east = TransportLineUtils.FindEndOfLineNeighbour(tilesBeingEdited, tile,
                    DirectionType.East);

                if (west != null && east != null &&
                    tile.InfrastructureConnectionType.CanTravelInDirection(DirectionType.West) &&
                    tile.InfrastructureConnectionType.CanTravelInDirection(DirectionType.East))
                {
                    CreateTransportLineSegment(west, east);
                }
            }
        }

        private void CreateTransportLineSegment(CityTile startTile, CityTile endTile)
        {
            // A segment counts as connected when either end is in allConnectedTiles. It is added
            // only if Segments.Contains finds no equal segment already in the list.
            bool isConnected = allConnectedTiles.Contains(startTile) || allConnectedTiles.Contains(endTile);
            TransportLineSegment segment = new TransportLineSegment(startTile, endTile, isConnected);

            if (SelectedDepot.TransportLine.Segments.Contains(segment) == false)
            {
                SelectedDepot.TransportLine.Segments.Add(segment);
            }
        }

        /// <summary>
        /// Old renderers are cleared first so redraws do not stack. Overlaps must be computed
        /// before the other depots are drawn, because that step skips
        /// tilesWithOverlappingTransportLines. Resource visuals are refreshed only while the
        /// transport-lines input mode is active.
        /// </summary>
        public void DrawTransportLines(bool updateConnectionStatus = false)
        {
            ClearLineRenderers();

            if (UnselectedDepots.Count == 0)
            {
                RefreshUnselectedDepots();
            }

            DrawCurrentDepotTransportLine(updateConnectionStatus);

            DrawOverlappingTransportLineSegments();

            DrawOtherDepotsTransportLines();

            if (InputModeManager.CurrentMode is TransportLinesInputMode)
            {
                resourceVisualSystem.SetupSectorVisuals(allConnectedTiles);
                resourceVisualSystem.UpdateAndDisplayResourceVisuals();
            }
        }

        /// <summary>
        /// True as soon as any tile next to any depot tile is on the line's tiles. A line with no
        /// tiles, or one that never touches the depot, returns false.
        /// </summary>
        public bool IsTransportLineValid()
        {
            ReadOnlyCollection<CityTile> depotTiles = SelectedDepot.CityTiles;
            HashSet<CityTile> newLineTiles = SelectedDepot.TransportLine.GetCityTiles();

            foreach (CityTile tile in depotTiles)
            {
                foreach (CityTile neighbour in tile.GetNeighbours())
                {
                    if (newLineTiles.Contains(neighbour))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only unselected depots whose lines are visible take part, so the selected depot's line
        /// never counts as overlapping. For example, if depot A uses tile T north–south, a depot B
        /// crossing T east–west is merged without an overlap. If B also uses north, T is flagged.
        /// Once a tile is flagged, further directions are no longer merged for it.
        /// </summary>
        private void DrawOverlappingTransportLineSegments()
        {
            allTilesWithLines.Clear();
            tilesWithOverlappingTransportLines.Clear();

            for (int i = 0; i < UnselectedDepots.Count; i++)
            {
                Depot depot = UnselectedDepots[i];

                if (AreTransportLinesVisibleFor(depot) == false)
                {
                    continue;
                }

                HashSet<CityTile> tiles = depot.GetAllRouteTiles();

                foreach (CityTile tile in tiles)
                {
                    List<DirectionType> connectedDirections =
                        TransportLineUtils.CalculateRouteConnections(tiles, tile);

                    if (allTilesWithLines.ContainsKey(tile))
                    {
                        if (allTilesWithLines[tile].Intersect(connectedDirections).ToList().Count > 0)
                        {
                            tilesWithOverlappingTransportLines.Add(tile);
                        }
                        else
                        {
                            allTilesWithLines[tile].UnionWith(connectedDirections);
                        }
                    }
                    else
                    {
                        allTilesWithLines.Add(tile, new HashSet<DirectionType>(connectedDirections));
                    }
                }
            }

            // Markers are placed where non-overlapping routes enter the overlapping stretch, and
            // are passed with every overlap line drawn.
            List<Vector3> spherePositions = GetSpherePositions(tilesWithOverlappingTransportLines);
            Queue<Vector3[]> linePositions = TransportLineUtils.GetListOfLinesToDraw(tilesWithOverlappingTransportLines);

            while (linePositions.Count > 0)
            {
                Vector3[] positions = linePositions.Dequeue();

                transportLineRenderers.Add(
                    City.Instance.TransportLineRendererManager.DrawTransportLineRenderer(
                        positions, TransportLineRendererManager.overlappingColor, false, spherePositions));
            }
        }

        /// <summary>
        /// For each overlapping tile, adds a point for every valid neighbour that lies on some
        /// unselected depot's route, is not overlapping itself and is not on the selected line. The
        /// point is 5 units from the neighbour toward the overlapping tile. For example, with the
        /// neighbour at (0,0,0) and the tile at (10,0,0), the point is (5,0,0).
        /// </summary>
        private List<Vector3> GetSpherePositions(HashSet<CityTile> overlappingTiles)
        {
            List<Vector3> tilesFeedingIntoOverlap = new List<Vector3>();

            HashSet<CityTile> nonOverlappingTiles = new HashSet<CityTile>();

            // Unlike the overlap pass, this gathers route tiles from every unselected depot,
            // visible or not.
            foreach (Depot depot in UnselectedDepots)
            {
                HashSet<CityTile> tiles = depot.GetAllRouteTiles();

                foreach (CityTile tile in tiles)
                {
                    if (nonOverlappingTiles.Contains(tile) == false && overlappingTiles.Contains(tile) == false)
                    {
                        nonOverlappingTiles.Add(tile);
                    }
                }
            }

            HashSet<CityTile> selectedDepotTiles = new HashSet<CityTile>();

            if (SelectedDepot != null && SelectedDepot.TransportLine != null)
            {
                selectedDepotTiles = SelectedDepot.TransportLine.GetCityTiles();
            }

            foreach (CityTile tile in overlappingTiles)
            {
                List<CityTile> neighbours = tile.GetNeighbours();

                foreach (CityTile neighbour in neighbours)
                {
                    if (neighbour == null || neighbour.IsValid == false)
                    {
                        continue;
                    }

                    if (overlappingTiles.Contains(neighbour) || nonOverlappingTiles.Contains(neighbour) == false ||
                        selectedDepotTiles.Contains(neighbour))
                    {
                        continue;
                    }

                    // Neighbour is a non overlapping tile, and not connected to the selected depot - add a sphere
                    Vector3 sourcePosition = TransportLineUtils.GetVectorPosition(tile);
                    Vector3 neighbourPosition = TransportLineUtils.GetVectorPosition(neighbour);
                    Vector3 difference = sourcePosition - neighbourPosition;

                    Vector3 midpoint =
                        neighbourPosition + (difference.normalized * 10f / 2f);

                    tilesFeedingIntoOverlap.Add(midpoint);
                }
            }

            return tilesFeedingIntoOverlap;
        }

        /// <summary>
        /// When asked, recomputes which edited tiles reach the depot and updates the segment flags
        /// first. Connected tiles are then drawn in the depot's colour, and edited tiles that do
        /// not reach it are drawn in red.
        /// </summary>
        private void DrawCurrentDepotTransportLine(bool updateConnectionStatus)
        {
            if (SelectedDepot == null)
            {
                return;
            }

            if (updateConnectionStatus)
            {
                UpdateConnectedTiles();
                UpdateTransportLineConnectionStatus();
                resourceVisualSystem.SetupSectorVisuals(allConnectedTiles);
            }

            Queue<Vector3[]> connectedTilesLines = TransportLineUtils.GetListOfLinesToDraw(allConnectedTiles);

            while (connectedTilesLines.Count > 0)
            {
                Vector3[] positions = connectedTilesLines.Dequeue();

                transportLineRenderers.Add(
                    City.Instance.TransportLineRendererManager.DrawTransportLineRenderer(positions,
                        LoadedData.GetLineColor(SelectedDepot.SaveData.ColorCode)));
            }

            // Display the unconnected tiles of the transport line
            HashSet<CityTile> unconnectedTiles =
                new HashSet<CityTile>(tilesBeingEdited); // temp set so we don't modify existing

            unconnectedTiles.ExceptWith(allConnectedTiles);

            Queue<Vector3[]> unconnectedTilesLines = TransportLineUtils.GetListOfLinesToDraw(unconnectedTiles);

            while (unconnectedTilesLines.Count > 0)
            {
                Vector3[] positions = unconnectedTilesLines.Dequeue();

                transportLineRenderers.Add(
                    City.Instance.TransportLineRendererManager.DrawTransportLineRenderer(positions, Color.red));
            }
        }

        /// <summary>
        /// Draws each visible unselected depot in its own colour, leaving out tiles already drawn
        /// as overlaps.
        /// </summary>
        private void DrawOtherDepotsTransportLines()
        {
            for (int i = 0, count = UnselectedDepots.Count; i < count; i++)
            {
                Depot depot = UnselectedDepots[i];

                if (AreTransportLinesVisibleFor(depot) == false)
                {
                    continue;
                }

                HashSet<CityTile> tilesToRender = depot.GetAllRouteTiles();

                // Remove overlapping tiles from this data set as we've already drawn those tiles
                tilesToRender.RemoveWhere(tile => tilesWithOverlappingTransportLines.Contains(tile));

                Queue<Vector3[]> tilesWithLines =
                    TransportLineUtils.GetListOfLinesToDraw(tilesToRender);

                while (tilesWithLines.Count > 0)
                {
                    Vector3[] positions = tilesWithLines.Dequeue();

                    transportLineRenderers.Add(
                        City.Instance.TransportLineRendererManager.DrawTransportLineRenderer(
                            positions, LoadedData.GetLineColor(depot.SaveData.ColorCode), false));
                }
            }
        }

        /// <summary>
        /// With a depot selected, another depot is shown when the two can carry at least one
        /// resource in common. Otherwise each displayed type other than None shows depots that
        /// carry it directly. Goods also matches depots carrying building materials, electronics,
        /// fashion or food. With no selection and no displayed types, nothing is shown.
        /// </summary>
        private bool AreTransportLinesVisibleFor(Depot target)
        {
            bool show = false;

            if (SelectedDepot != null)
            {
                show = target.StaticData.ResourcesItCanCarry.Intersect(SelectedDepot.StaticData.ResourcesItCanCarry)
                    .Any();
            }
            else if (DisplayedResourceType is {Count: > 0})
            {
                foreach (ResourceTypeEnum type in DisplayedResourceType)
                {
                    if (type == ResourceTypeEnum.None)
                    {
                        continue;
                    }

                    show |= target.StaticData.ResourcesItCanCarry.Contains(type) ||
                            (type == ResourceTypeEnum.Goods && target.StaticData.ResourcesItCanCarry.Intersect(
                                new[]
                                {
                                    ResourceTypeEnum.BuildingMaterials,
                                    ResourceTypeEnum.Electronics,
                                    ResourceTypeEnum.Fashion,
                                    ResourceTypeEnum.Food
                                }
                            ).Any());
                }
            }

            return show;
        }
    }
}
