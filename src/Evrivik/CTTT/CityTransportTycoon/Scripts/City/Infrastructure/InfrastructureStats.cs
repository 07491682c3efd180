/*
 * Holds infrastructure stats from the game database grouped by composite type, and answers which
 * entry applies to the player now. Initialize buckets every database entry under one of six
 * composite types and subscribes to level-ups. GetCurrentStats lazily picks, per type, the
 * available entry with the highest uid and caches it until the next level-up clears the cache.
 * When none is available it falls back to the lowest-uid entry, which is also the one
 * IsInfrastructureAvailable checks. Initialize must run before GetCurrentStats, since currentStats
 * is null until then.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Debugging;
using Evrivik.Core.Player;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure
{
    public class InfrastructureStats : BaseSingleton<InfrastructureStats>
    {
        // Current stat based on the player's level.
        private Dictionary<InfrastructureCompositeType, InfrastructureStatsData> currentStats;

        // All the stats for all levels.
        private Dictionary<InfrastructureCompositeType, List<InfrastructureStatsData>> allStats = null;

        public Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure.InfrastructureStatsData GetCurrentStats(Evrivik.CTTT.CityTransportTycoon.Scripts.Enums.InfrastructureCompositeType type)
        {
            // None returns null without touching the cache.
            if (type == Enums.InfrastructureCompositeType.None) return null;

            // Find it if it hasn't been done already.
            if (!currentStats.ContainsKey(type))
                FindCurrentStats(type);

            // The new instance is overwritten by TryGetValue; the cached value can be null when
            // FindCurrentStats found no available entry, which then falls back to the lowest-uid
            // entry.
            InfrastructureStatsData data = new InfrastructureStatsData();
            currentStats.TryGetValue(type, out data);

            if (data == null)
                data = GetDefaultStatsForInfrastructure(type);

            return data;
        }

        public override void Initialize()
        {
            // Initialize all stats
            allStats = new Dictionary<InfrastructureCompositeType, List<InfrastructureStatsData>>()
            {
                { InfrastructureCompositeType.Road2Lane, new List<InfrastructureStatsData>() },
                { InfrastructureCompositeType.Road4Lane, new List<InfrastructureStatsData>() },
                { InfrastructureCompositeType.Road6Lane, new List<InfrastructureStatsData>() },
                { InfrastructureCompositeType.RoadBus, new List<InfrastructureStatsData>() },
                { InfrastructureCompositeType.RoadTram, new List<InfrastructureStatsData>() },
                { InfrastructureCompositeType.Rail, new List<InfrastructureStatsData>() }
            };

            // get all infrastructure stats from the game database.
            foreach (KeyValuePair<int, InfrastructureStatsData> data in GameDatabase.Instance.InfrastructureDatabase)
            {
                // Indexing throws KeyNotFoundException if an entry's type is not one of the six
                // keys above, so every database entry must map to one of them.
                allStats[data.Value.GetInfrastructureType()].Add(data.Value);
            }

            currentStats = new Dictionary<InfrastructureCompositeType, InfrastructureStatsData>();
            // Subscribed here and removed in DestroySingleton, so the static event stops calling
            // this instance once it is destroyed.
            PlayerLevel.OnLevelUp += OnLevelUp;
            base.Initialize();
        }

        public override void DestroySingleton()
        {
            PlayerLevel.OnLevelUp -= OnLevelUp;
            base.DestroySingleton();
        }

        public bool IsInfrastructureAvailable(InfrastructureCompositeType type)
        {
            return ContentAvailabilityManager.Instance.IsContentAvailable(GetDefaultStatsForInfrastructure(type));
        }


        private void OnLevelUp(int newLevel)
        {
            // Emptying the cache makes the next GetCurrentStats for each type rerun
            // FindCurrentStats, so entries that became available at the new level can be picked.
            currentStats.Clear();
        }

        /// <summary>
        /// Finds the default stats for each infrastructure type.
        /// </summary>
        /// <returns>The default stats for infrastructure.</returns>
        private InfrastructureStatsData GetDefaultStatsForInfrastructure(InfrastructureCompositeType type)
        {
            // Returns null for an unknown type or an empty bucket.
            if (!allStats.ContainsKey(type) || allStats[type] == null || allStats[type].Count == 0)
                return null;

            List<InfrastructureStatsData> data = allStats[type];
            // Sorts the stored list in place by ascending uid so data[0] is the lowest; for uids
            // 12, 5, 9 it returns 5. FindCurrentStats scans the whole list, so the reordering does
            // not affect it.
            data.Sort((InfrastructureStatsData stat1, InfrastructureStatsData stat2) => { return stat1.uid.CompareTo(stat2.uid); });
            return data[0];
        }

        // looks for the highest level upgrade that the player can use and assign it to the variable.
        private void FindCurrentStats(InfrastructureCompositeType compositeType)
        {
            InfrastructureStatsData best = null;

            // For a type outside the six keys nothing is cached, so each call comes back here.
            if (!allStats.ContainsKey(compositeType))
                return;

            if (allStats != null && allStats[compositeType] != null && allStats[compositeType].Count > 0)
            {
                List<InfrastructureStatsData> data = allStats[compositeType];

                for (int i = 0; i < data.Count; i++)
                {
                    if (ContentAvailabilityManager.Instance.IsContentAvailable(data[i]))
                    {
                        // Keeps the highest uid among available entries; with available uids 3 and
                        // 7 and unavailable 9, best is 7.
                        if (best == null || best.uid < data[i].uid)
                        {
                            best = data[i];
                        }
                    }

                }
            }
            else
            {
                DebugTools.LogError("Can't get infrastructure stats for type " + compositeType + ", is it in the database?");
            } 
            
            // Stores even a null result so the miss is cached; Add throws on a duplicate key,
            // which GetCurrentStats avoids by calling only when the key is absent.
            currentStats.Add(compositeType, best);
        }
    }
}
