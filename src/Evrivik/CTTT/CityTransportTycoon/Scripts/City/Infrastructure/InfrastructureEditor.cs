/*
 * Builds and previews an infrastructure path as the player drags across tiles, then commits or
 * discards it, and separately erases infrastructure from single tiles. Each step is an EditAction
 * on a stack: AddToPath either pushes a new action, which paints through
 * InfrastructureSystem.ModifyTile, tints tiles green and records what they held before, or pops
 * the newest action when the drag steps back. Infrastructure counts change during the preview, and
 * each step is first checked against per-type limits from InfrastructureStats. ApplyChanges
 * commits every tile, updates the path network and clears buildings from the path. RevertChanges
 * restores the recorded state. Both empty the stack.
 */
using System;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using System.Collections.Generic;
using Copper.Module.ViewManagerSystem;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure {

    public class InfrastructureEditor {
        /// <summary>
        /// Localization keys for the warning shown when a step would go over the road or rail
        /// limit.
        /// </summary>
        private const String ROAD_LIMIT_REACHED_KEY = "infrastructure__warning__road_limit_reached";
        private const String RAIL_LIMIT_REACHED_KEY = "infrastructure__warning__rail_limit_reached";
        private const Int32 MAX_TILES_TO_CANCEL_WHILE_DRAWING = 4;

        /// <summary>
        /// The newest action is on top; enumerating a Stack goes from top to bottom, so ToList()[1]
        /// is the action just before the newest.
        /// </summary>
        private readonly Stack<EditAction> editStack;
        private InfrastructureSystem infrastructureSystem;

        public InfrastructureEditor()
        {
            editStack = new Stack<EditAction>();
            infrastructureSystem = new InfrastructureSystem();
        }

        /// <summary>
        /// The type that AddAction paints through ModifyTile and that IsWithinLimit checks against
        /// its limit.
        /// </summary>
        public InfrastructureType InfrastructureTypeToPaint { get; set; }

        /// <summary>
        /// Needs more than one action because the first action only records the starting tile and
        /// paints nothing.
        /// </summary>
        public Boolean HasEdited { get { return editStack.Count > 1; } }
        /// <summary>
        /// Stack.Peek throws on an empty stack, so callers check IsFirstAction or the stack count
        /// before using this.
        /// </summary>
        private CityTile LastTileEdited { get { return editStack.Peek().MainTileEdited; } }
        private Boolean IsFirstAction { get { return editStack.Count == 0; } }

        /// <summary>
        /// Called for each tile the drag reaches. Stepping back onto the tile before the last one
        /// undoes the last step instead of adding, which also removes any limit warning on screen,
        /// since the undo frees units.
        /// </summary>
        public void AddToPath(CityTile tile)
        {
            if (ShouldReverse(tile))
            {
                ReversePath();
                
                if (ViewManager.Instance.IsActiveView((int) GameWarningMessageView.GameWarningType.Limit)) {
                    ViewManager.Instance.RemoveView((int) GameWarningMessageView.GameWarningType.Limit);
                }
            }
            else
            {
                ProcessAdd(tile);
            }
        }

        /// <summary>
        /// Commits actions from newest to oldest, then removes any entity and cancels any
        /// construction on each action's main tile, including the starting tile.
        /// </summary>
        public void ApplyChanges()
        {
            foreach (EditAction action in editStack)
            {
                ApplyActionChange(action);
                CityEntity entityToDelete = City.Instance.EntityCollection.GetEntityOnTile(action.MainTileEdited);
                if (entityToDelete != null)
                {
                    City.Instance.EntityCollection.RemoveEntity(entityToDelete);
                }
                BuildingConstruction constructToCancel = City.Instance.EntityCollection.GetConstructionOnTile(action.MainTileEdited);
                if (constructToCancel != null)
                {
                    City.Instance.EntityCollection.CancelConstruction(constructToCancel);
                }
            }
            // Clearing the stack ends the edit, so a later AddToPath starts a new path with
            // IsFirstAction true.
            editStack.Clear();
        }

        /// <summary>
        /// Removes infrastructure at once, without the edit stack or preview. A tile that has no
        /// infrastructure is left alone.
        /// </summary>
        public void Erase(CityTile tile)
        {
            if (!tile.HasInfrastructure)
            { 
                return; 
            }

            EventRelay.Dispatch(AudioEvents.RoadRemoved);

            City.Instance.PathManager.RemoveFromNetwork(tile);

            // The counts are lowered for the composite type the tile holds before ModifyTile is
            // called.
            UpdateInfrastructureCounts(tile.InfrastructureCompositeType, -1);
            // A null neighbour with Ground asks ModifyTile to clear the tile; every entry it
            // returns is applied straight away rather than being stored for undo.
            List<InfrastructureHistoryEntry> newHistoryEntries = infrastructureSystem.ModifyTile(tile, null, InfrastructureType.Ground);

            foreach (InfrastructureHistoryEntry entry in newHistoryEntries)
            {
                entry.Tile.ApplyInfrastructureChanges();
            }

            // Runs last so that transport line splitting and the neighbours' network updates see
            // the cleared tile.
            RemoveFromCity(tile);
        }

        /// <summary>
        /// Restores every action from newest to oldest and clears the delete marking that AddAction
        /// set on entities; constructions on the path are left as they are.
        /// </summary>
        public void RevertChanges()
        {
            foreach (EditAction action in editStack)
            {
                RevertActionChange(action);
                CityEntity entityOnTile = City.Instance.EntityCollection.GetEntityOnTile(action.MainTileEdited);
                if (entityOnTile != null)
                {
                    entityOnTile.SetDeleteState(false);
                }
            }
            editStack.Clear();
        }

        /// <summary>
        /// Worked example: before = RoadBus|Rail, after = RoadBus. Then removed = Rail|RoadBus and
        /// added = RoadBus, so Rail drops by one and RoadBus goes down and up again, leaving it
        /// unchanged but sending a display event for it.
        /// </summary>
        public void UpdateTileInfrastructureTypesChanged(InfrastructureCompositeType before, InfrastructureCompositeType after)
        {
            InfrastructureCompositeType both = before & after & InfrastructureCompositeType.Road;

            // Keep all roads since there can be buses/trams on top of roads
            InfrastructureCompositeType removedTypes = (before & ~after) | both;
            // Types in both that are not under the Road mask appear in neither set and are not
            // touched.
            InfrastructureCompositeType addedTypes = (after & ~before) | both;

            UpdateInfrastructureCounts(removedTypes, -1);
            UpdateInfrastructureCounts(addedTypes, 1);
        }

        /// <summary>
        /// Checks the six concrete types one at a time, so a composite holding several types
        /// changes several counters by the same amount.
        /// </summary>
        public void UpdateInfrastructureCounts(InfrastructureCompositeType compositeTypes, Int32 amount)
        {
            ValidateUpdateInfrastructureCount(compositeTypes, InfrastructureCompositeType.Road2Lane, amount);
            ValidateUpdateInfrastructureCount(compositeTypes, InfrastructureCompositeType.Road4Lane, amount);
            ValidateUpdateInfrastructureCount(compositeTypes, InfrastructureCompositeType.Road6Lane, amount);
            ValidateUpdateInfrastructureCount(compositeTypes, InfrastructureCompositeType.RoadBus, amount);
            ValidateUpdateInfrastructureCount(compositeTypes, InfrastructureCompositeType.RoadTram, amount);
            ValidateUpdateInfrastructureCount(compositeTypes, InfrastructureCompositeType.Rail, amount);
        }

        public void ValidateUpdateInfrastructureCount(InfrastructureCompositeType tileCompositeTypes, InfrastructureCompositeType wantedCompositeType, Int32 amount)
        {
            // Only types contained in the composite are changed, and each change sends its new
            // total through UpdateInfrastructureCountDisplay.
            if (tileCompositeTypes.Contains(wantedCompositeType))
            {
                City.Instance.TileCollection.ModifyInfrastructureCount(wantedCompositeType, amount);
                UpdateInfrastructureCountDisplay(wantedCompositeType);
            }
        }

        public void UpdateInfrastructureCountDisplay(InfrastructureCompositeType compositeType)
        {
            // Pairs the type with its current total from the tile collection as the event payload.
            KeyValuePair<InfrastructureCompositeType, int> countUsed = new KeyValuePair<InfrastructureCompositeType, int>(compositeType, City.Instance.TileCollection.GetInfrastructureCount(compositeType));

            EventRelay.Dispatch(InfrastructureEvent.InfrastructureAmountChanged, countUsed);
        }

        /// <summary>
        /// Returns the smallest number of units left over all limited types in the composite.
        /// Example: Road2Lane with limit 100 and 90 used leaves 10, RoadBus with 50 and 45 used
        /// leaves 5, so the result is 5. If no contained type has stats the result stays
        /// Int32.MaxValue, and it goes negative once usage passes a limit.
        /// </summary>
        public Int32 InfrastructureTilesLeft(InfrastructureCompositeType compositeType)
        {
            Int32 left = Int32.MaxValue;

            ConstrainTileCounterToInfrastructureLimit(compositeType, InfrastructureCompositeType.Road2Lane, ref left);
            ConstrainTileCounterToInfrastructureLimit(compositeType, InfrastructureCompositeType.Road4Lane, ref left);
            ConstrainTileCounterToInfrastructureLimit(compositeType, InfrastructureCompositeType.Road6Lane, ref left);
            ConstrainTileCounterToInfrastructureLimit(compositeType, InfrastructureCompositeType.RoadBus, ref left);
            ConstrainTileCounterToInfrastructureLimit(compositeType, InfrastructureCompositeType.RoadTram, ref left);
            ConstrainTileCounterToInfrastructureLimit(compositeType, InfrastructureCompositeType.Rail, ref left);

            return left;
        }

        public void ConstrainTileCounterToInfrastructureLimit(InfrastructureCompositeType tileCompositeType, InfrastructureCompositeType checkCompositeType, ref Int32 left)
        {
            if (tileCompositeType.Contains(checkCompositeType))
            {
                Int32 used = City.Instance.TileCollection.GetInfrastructureCount(checkCompositeType);
                InfrastructureStatsData stats = InfrastructureStats.Instance.GetCurrentStats(checkCompositeType);

                if (stats != null)
                {
                    Int32 maxAvailable = InfrastructureStats.Instance.GetCurrentStats(checkCompositeType).GetPathLength();

                    // Limit minus current usage, taken from the path length of the type's current
                    // stats.
                    Int32 traverseCounter = maxAvailable - used;
                    if (traverseCounter < left) { left = traverseCounter; }
                }
            }
        }

        // Updates surroundings of tile: splits transport lines on it and updates the path-connection on neighbouring tiles.
        private void RemoveFromCity(CityTile tile)
        {
            // For all tiles with transport lines, split the lines at each endpoint
            List<TransportLine> transportLinesConnectingFromHere = new List<TransportLine>(City.Instance.EntityCollection.GetTransportLinesForTile(tile));

            // Each transport line that uses the tile has its segment split at that tile through
            // its depot.
            foreach (TransportLine tLine in transportLinesConnectingFromHere)
            {
                tLine.Depot.SplitSegment(tile);
            }

            // Update surroundings of neighbours
            foreach (CityTile cityTile in tile.GetNeighbours())
            {
                // Null neighbours are skipped.
                if (cityTile == null) { continue; }

                City.Instance.PathManager.UpdateNetwork(cityTile);
            }
        }

        /// <summary>
        /// True only when at least two actions exist and the tile is the main tile of the action
        /// below the top. Example: after dragging A, B, C the top is C and actions[1] is B, so
        /// moving back onto B pops C.
        /// </summary>
        private Boolean ShouldReverse(CityTile tile)
        {
            if (editStack.Count <= 1) { return false; }

            List<EditAction> actions = editStack.ToList();
            CityTile prevTile = actions[1].MainTileEdited;
            return tile == prevTile;
        }

        /// <summary>
        /// Three cases. The first tile is only recorded. A neighbour of the last tile is painted as
        /// a connection from it. Any other tile is joined through a shared neighbour if one
        /// qualifies. The placement sound plays only on success.
        /// </summary>
        private void ProcessAdd(CityTile tile)
        {
            Boolean editSuccess;

            if (IsFirstAction)
            {
                editSuccess = AddAction(tile, null);
            }
            else if (tile.IsNeighbourWith(LastTileEdited))
            {
                editSuccess = AddAction(tile, LastTileEdited);
            }
            else
            {
                editSuccess = CheckForDoubleAction(tile);
            }

            if (editSuccess)
            {
                EventRelay.Dispatch(AudioEvents.RoadPlaced);
            }
        }

        // Checks if there is a building on tile => place road on last tile built upon (if different from current tile)
        // Returns if the double action was successful
        private Boolean CheckForDoubleAction(CityTile tile)
        {
            // The result comes only from the second AddAction; the bridging tile may be added even
            // when the target tile then fails the limit check.
            Boolean doubleActionSuccess = false;

            foreach (CityTile buildingTile in tile.GetNeighbours())
            {
                CityEntity building = City.Instance.EntityCollection.GetEntityOnTile(buildingTile);
                // Since && binds tighter than ||, a neighbour is skipped when it is invalid or
                // holds an entity that is not an RCITBuilding; empty tiles and RCIT buildings can
                // serve as the bridge.
                if (building != null && !(building is RCITBuilding) || !buildingTile.IsValid) { continue; }

                // The first neighbour that also touches the last edited tile becomes the bridge,
                // giving two connected steps: last to bridge, then bridge to tile.
                if (buildingTile.IsNeighbourWith(LastTileEdited))
                {
                    AddAction(buildingTile, LastTileEdited);
                    doubleActionSuccess = AddAction(tile, buildingTile);
                    break;
                }
            }
            return doubleActionSuccess;
        }

        /// <summary>
        /// The limit is checked before anything is changed, so a rejected step leaves no tint and
        /// no stack entry.
        /// </summary>
        private Boolean AddAction(CityTile tile, CityTile neighbour)
        {
            Boolean isWithinLimit = IsWithinLimit(tile, neighbour);

            if (!isWithinLimit)
            {
                return false;
            }

            EditAction action = new EditAction();
            action.MainTileEdited = tile;

            tile.TintTile(Color.green, 0.5f);

            // With no neighbour, only a snapshot of the tile is stored and nothing is painted or
            // counted; IsWithinLimit charges for this tile on the next step.
            if (neighbour == null)
            {
                action.ModifiedTiles.Add(InfrastructureHistoryEntry.CreateInfrastructureEntry(tile));
                editStack.Push(action);
                return true;
            }

            // An occupied tile has its entity marked for deletion and a confirmation event sent;
            // the entity is removed only by ApplyChanges and unmarked by RevertChanges or
            // ReversePath.
            if (City.Instance.EntityCollection.IsTileOccupied(tile))
            {
                EventRelay.Dispatch(InfrastructureEvent.InfrastructureDeleteBuildingConfirmation, true);

                CityEntity buildingToDelete = City.Instance.EntityCollection.GetEntityOnTile(tile);
                if (buildingToDelete != null)
                {
                    buildingToDelete.SetDeleteState(true);
                }
            }

            // ModifyTile returns one history entry for each tile it changed, holding the
            // connections from before the change.
            List<InfrastructureHistoryEntry> newHistoryEntries = infrastructureSystem.ModifyTile(tile, neighbour, InfrastructureTypeToPaint);

            foreach (InfrastructureHistoryEntry entry in newHistoryEntries)
            {
                entry.Tile.TintTile(Color.green, 0.5f);
                // Counts move from the type implied by the saved connections to the tile's new
                // composite type; UndoInfrastructureEdit makes the opposite move.
                UpdateTileInfrastructureTypesChanged(InfrastructureUtil.GetInfrastructureCompositeTypeFromConnections(entry.Connections), entry.Tile.InfrastructureCompositeType);
            }

            action.ModifiedTiles.AddRange(newHistoryEntries);
            editStack.Push(action);

            return true;
        }

        /// <summary>
        /// Counts the units this step needs and compares them with InfrastructureTilesLeft for the
        /// paint type. Example: painting from an empty start tile to an empty neighbour needs 2,
        /// one for the neighbour side and one for the start tile, so at least 2 units must be left.
        /// </summary>
        private Boolean IsWithinLimit(CityTile tile, CityTile neighbour)
        {
            if (neighbour == null)
            {
                return true;
            }

            Int32 unitUsage = 0;

            // If changing connection type of road on adjecent tile
            InfrastructureType infrastructureOnTileNeighbour = tile.GetInfrastructureTypeInDirection(tile.GetDirectionOfNeighbourTile(neighbour));
            // A side that already holds the paint type costs nothing.
            if (infrastructureOnTileNeighbour != InfrastructureTypeToPaint)
            {
                ++unitUsage;
            }

            // If new tile on first click - count as unit
            if (editStack.Count == 1 && !LastTileEdited.InfrastructureCompositeType.Contains(InfrastructureTypeToPaint.ConvertToCompositeType()))
            {
                unitUsage++;
            }

            Boolean withinLimit = InfrastructureTilesLeft(InfrastructureTypeToPaint.ConvertToCompositeType()) >= unitUsage;

            if (!withinLimit)
            {
                String warningKey;

                // An unknown type still shows the road message, and the error is logged.
                if (InfrastructureTypeToPaint.ConvertToCompositeType().IsRoad())
                {
                    warningKey = ROAD_LIMIT_REACHED_KEY;
                }
                else if (InfrastructureTypeToPaint.ConvertToCompositeType().IsRail())
                {
                    warningKey = RAIL_LIMIT_REACHED_KEY;
                }
                else
                {
                    warningKey = ROAD_LIMIT_REACHED_KEY;
                    DebugTools.LogError("Trying to warn user about infrastructure limit for an unknown type (" + InfrastructureTypeToPaint + ")");
                }

                ViewManager.Instance.AddView((Int32) GameWarningMessageView.GameWarningType.Limit,
                    new GameWarningMessageView.GameWarningMessageObject(Localization.Instance.GetLocalizedString(warningKey), 1));
            }

            return withinLimit;
        }

        /// <summary>
        /// Clears the preview tint on the main tile, then commits each modified tile.
        /// </summary>
        private void ApplyActionChange(EditAction action)
        {
            action.MainTileEdited.TintTile(Color.white, 0f);

            foreach (InfrastructureHistoryEntry historyEntry in action.ModifiedTiles)
            {
                ApplyInfrastructureEdit(historyEntry);
            }
        }

        private void ApplyInfrastructureEdit(InfrastructureHistoryEntry historyEntry)
        {
            historyEntry.Tile.TintTile(Color.white, 0f);
            historyEntry.Tile.ApplyInfrastructureChanges();

            // A tile left as Ground leaves the network, its transport lines are split and its
            // neighbours are refreshed; any other tile has its network entry updated.
            if (historyEntry.Tile.InfrastructureCompositeType == InfrastructureCompositeType.Ground)
            {
                City.Instance.PathManager.RemoveFromNetwork(historyEntry.Tile);
                RemoveFromCity(historyEntry.Tile);
            }
            else
            {
                City.Instance.PathManager.UpdateNetwork(historyEntry.Tile);
            }
        }

        /// <summary>
        /// The top action is popped before it is undone, so IsInEditStack sees only the actions
        /// that remain.
        /// </summary>
        private void ReversePath()
        {
            EditAction action = editStack.Pop();
            UndoEditAction(action);

            CityEntity entityOnTile = City.Instance.EntityCollection.GetEntityOnTile(action.MainTileEdited);
            if (entityOnTile != null)
            {
                // Marking is cleared on whatever entity is on the popped tile, and a false
                // confirmation is sent.
                EventRelay.Dispatch(InfrastructureEvent.InfrastructureDeleteBuildingConfirmation, false);
                entityOnTile.SetDeleteState(false);
            }

            EventRelay.Dispatch(AudioEvents.RoadRemoved);
        }

        private void UndoEditAction(EditAction action)
        {
            // A tile that is still the main tile of a remaining action keeps its green tint, as
            // when a path crosses the same tile twice.
            if (!IsInEditStack(action.MainTileEdited))
            {
                action.MainTileEdited.TintTile(Color.white, 0f);
            }

            foreach (InfrastructureHistoryEntry historyEntry in action.ModifiedTiles)
            {
                UndoInfrastructureEdit(historyEntry);
            }
        }

        private Boolean IsInEditStack(CityTile tile)
        {
            foreach (EditAction action in editStack)
            {
                if (action.MainTileEdited == tile) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Saves the current composite type, restores the recorded connection type and per-side
        /// connections, then moves the counts back by the difference.
        /// </summary>
        private void UndoInfrastructureEdit(InfrastructureHistoryEntry historyEntry)
        {
            if (!IsInEditStack(historyEntry.Tile))
            {
                historyEntry.Tile.TintTile(Color.white, 0f);
            }

            InfrastructureCompositeType currentType = historyEntry.Tile.InfrastructureCompositeType;

            historyEntry.Tile.SetInfrastructureConnectionType(historyEntry.ConnectionType);
            foreach (KeyValuePair<DirectionType, InfrastructureType> connection in historyEntry.Connections)
            {
                historyEntry.Tile.SetInfrastructureConnection(connection.Key, connection.Value);
            }

            UpdateTileInfrastructureTypesChanged(currentType, historyEntry.Tile.InfrastructureCompositeType);
        }

        /// <summary>
        /// Like the undo path, but it calls RevertInfrastructureChanges on each tile after setting
        /// the saved connections, always clears the tint, and does not set the connection type
        /// itself.
        /// </summary>
        private void RevertActionChange(EditAction action)
        {
            action.MainTileEdited.TintTile(Color.white, 0f);
            foreach (InfrastructureHistoryEntry historyEntry in action.ModifiedTiles)
            {
                InfrastructureCompositeType currentType = historyEntry.Tile.InfrastructureCompositeType;

                foreach (KeyValuePair<DirectionType, InfrastructureType> connection in historyEntry.Connections)
                {
                    historyEntry.Tile.SetInfrastructureConnection(connection.Key, connection.Value);
                }
                historyEntry.Tile.RevertInfrastructureChanges();
                historyEntry.Tile.TintTile(Color.white, 0f);
                UpdateTileInfrastructureTypesChanged(currentType, historyEntry.Tile.InfrastructureCompositeType);
            }
        }

        /// <summary>
        /// One step of the path: the tile it targeted plus a history entry for every tile it
        /// changed. For the first step this is a single snapshot of the start tile.
        /// </summary>
        private class EditAction
        {
            public EditAction()
            {
                ModifiedTiles = new List<InfrastructureHistoryEntry>();
            }

            public CityTile MainTileEdited { get; set; }
            public List<InfrastructureHistoryEntry> ModifiedTiles { get; set; }
        }
    }

}
