/*
 * Applies an infrastructure edit to a tile and spreads rule-driven updates outward, returning
 * snapshots of the tiles whose state changed. ModifyTile connects or clears the tile, applies the
 * first active rule or falls back to a four-way intersection, then visits neighbours through
 * ModifyTileRecursive. Each visited tile and its neighbours are snapshotted before being modified,
 * once per run, and FilterEntries drops snapshots that still match their tile. The returned
 * entries therefore hold the pre-edit values, one per changed tile. Rules come from
 * InfrastructureRuleFactory and are tried in list order.
 */
using System.Collections.Generic;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure.Rules;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure
{
    public class InfrastructureSystem
    {
        private readonly Dictionary<TileIndex, InfrastructureHistoryEntry> entries;
        private List<IRule> rules;

        public InfrastructureSystem()
        {
            rules = new List<IRule>();
            entries = new Dictionary<TileIndex, InfrastructureHistoryEntry>();
            InitializeRules();
        }

        public List<InfrastructureHistoryEntry> ModifyTile(CityTile tile, CityTile neighbour,
            InfrastructureType addedInfrastructureType)
        {
            // entries is shared across calls, so the previous run's snapshots are discarded here;
            // the result is returned as a new list.
            entries.Clear();
            // Snapshotting before any change keeps the before-state of the tile and its
            // neighbours.
            AddTileToHistory(tile);

            // ground is a special case - don't add another straight line, just reset the tile
            if (neighbour != null && addedInfrastructureType != InfrastructureType.Ground)
                tile.ConnectWithNeighbour(neighbour, addedInfrastructureType);
            else if (addedInfrastructureType == InfrastructureType.Ground)
                tile.DisconnectAllNeighbours();

            var rule = FindActiveRule(tile);
            if (rule != null)
            {
                // Every rule in the list must be an InfrastructureRule, since the as-cast
                // otherwise yields null.
                var infrastructureRule = rule as InfrastructureRule;
                // Unlike the recursive step, the edited tile's neighbours are visited even when
                // its rule was already applied.
                if (!infrastructureRule.HasAlreadyBeenApplied(tile, infrastructureRule.NumberOfRotations))
                    rule.Execute(tile);
            }
            else
            {
                tile.SetInfrastructureConnectionType(InfrastructureConnectionType.FourwayIntersection);
            }
                

            var neighbourList = tile.GetNeighbours();
            foreach (var neighbourTile in neighbourList)
            {
                ModifyTileRecursive(neighbourTile);
            }

            // Runs after all recursion so each snapshot is compared with the tile's final state.
            FilterEntries();
            return entries.Values.ToList();
        }


        private void ModifyTileRecursive(CityTile tile)
        {
            AddTileToHistory(tile);

            var rule = FindActiveRule(tile);

            if (rule != null)
            {
                var infrastructureRule = rule as InfrastructureRule;
                // Recursion stops at tiles whose rule result is already in place and at tiles with
                // no active rule, so only tiles a rule actually changed spread the update further.
                if (infrastructureRule.HasAlreadyBeenApplied(tile, infrastructureRule.NumberOfRotations))
                    return;
                rule.Execute(tile);
            }
            else
            {
                tile.SetInfrastructureConnectionType(InfrastructureConnectionType.FourwayIntersection);

                return;
            }


            var neighbourList = tile.GetNeighbours();
            foreach (var neighbourTile in neighbourList)
            {
                ModifyTileRecursive(neighbourTile);
            }
        }

        /// <summary>
        /// Keys are collected first because removing from a Dictionary while enumerating it throws
        /// InvalidOperationException.
        /// </summary>
        private void FilterEntries()
        {
            var toRemove = new List<TileIndex>();

            foreach (var entry in entries)
            {
                if (!entry.Value.HasChanges()) toRemove.Add(entry.Key);
            }

            foreach (var key in toRemove)
            {
                entries.Remove(key);
            }
        }

        private void InitializeRules()
        {
            rules = InfrastructureRuleFactory.InitializeRuleDatabase();
        }

        /// <summary>
        /// The first active rule wins, so list order sets rule priority; null means no rule
        /// matches.
        /// </summary>
        private IRule FindActiveRule(CityTile tile)
        {
            foreach (var rule in rules)
            {
                if (rule.IsActive(tile)) return rule;
            }

            return null;
        }

        private void AddTileToHistory(CityTile tile)
        {
            AddHistoryEntry(tile);
            foreach (var neighbour in tile.GetNeighbours())
            {
                AddHistoryEntry(neighbour);
            }
        }

        private void AddHistoryEntry(CityTile tile)
        {
            // The first snapshot per tile is kept, so later visits cannot replace the before-state
            // with a partly modified one.
            if (entries.ContainsKey(tile.CityIndex)) return;
            entries.Add(tile.CityIndex, InfrastructureHistoryEntry.CreateInfrastructureEntry(tile));
        }
    }
}
