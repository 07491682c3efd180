/*
 * Keeps the number of decoration vehicles near a target derived from city settings, population and
 * the count of sectors with unmet needs. Update throttles to one pass per
 * VehicleGenerationUpdateInterval and calls UpdateDecorationVehicles, which either removes random
 * vehicles at once or schedules one delayed spawn coroutine per missing vehicle. Pending
 * coroutines sit in a shared dictionary keyed by id; each removes its own entry after spawning,
 * and KillCoroutines stops and clears the rest at the start of each pass.
 */
using System.Collections;
using System.Collections.Generic;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles
{
    public static class CongestionSystem
    {
        /// <summary>
        /// Pre-incremented before use, so the first key is 1 and keys do not repeat.
        /// </summary>
        static int coroutineID = 0; // All coroutines are incremented by one
        static Dictionary<int, IEnumerator> coroutines = new Dictionary<int, IEnumerator>();

        static float updateTimer;
        public static bool EnableSpawning { get; set; }
        
        public static void Update()
        {
            // updateTimer starts at 0, so the first pass runs once Time.time reaches one interval,
            // and later passes are at least one interval apart.
            if(Time.time < updateTimer + CityManager.CitySettings.VehicleGenerationUpdateInterval)
                return;
            
            updateTimer = Time.time;
            UpdateDecorationVehicles();
        }

        public static void UpdateDecorationVehicles()
        {
            if(EnableSpawning == false)
                return;
            
            List<Sector> sectorsInNeed = City.Instance.SectorManager.FindAllSectorsWithUnmetNeeds();
            // With no sector in need, nothing is spawned or removed and pending spawns keep
            // running.
            if(sectorsInNeed.Count == 0)
                return;
            
            // Pending spawns are not yet counted in VehicleCount, so stopping them here keeps the
            // deficit below from being filled twice.
            KillCoroutines();
            
            // Example: 4 sectors with multiplier 2.5, ratio 0.05 and population 300, max 40 and
            // min 5 give max(10, 15) = 15. With 12 vehicles alive, 3 are spawned. The min clamp
            // runs last, so it wins if it exceeds the max.
            int vehiclesPerSectorAmount = Mathf.FloorToInt(sectorsInNeed.Count * CityManager.CitySettings.VehicleToSectorSpawnMultiplier);
            int populationVehicleAmount = (int)(CityManager.CitySettings.DecorationVehicleRatio * CityManager.CityStats.TotalPopulation);
            int totalVehiclesDesired = Mathf.Max(vehiclesPerSectorAmount, populationVehicleAmount);
            totalVehiclesDesired = Mathf.Min(CityManager.CitySettings.DecorationVehicleMax, totalVehiclesDesired);
            totalVehiclesDesired = Mathf.Max(CityManager.CitySettings.DecorationVehicleMin, totalVehiclesDesired);

            totalVehiclesDesired -= City.Instance.VehicleCollection.VehicleCount;
            
            if(totalVehiclesDesired > 0)
            {
                SpawnVehicles(totalVehiclesDesired, sectorsInNeed);
            }
            else if(totalVehiclesDesired < 0)
            {
                City.Instance.VehicleCollection.RemoveRandomVehicles(Mathf.Abs(totalVehiclesDesired));
            }
        }
        
        public static void KillCoroutines()
        {
            foreach(KeyValuePair<int, IEnumerator> pair in coroutines)
            {
                Core.Utils.CoroutineRunner.StopCoroutine(pair.Value);
            }
            
            coroutines.Clear();
        }

        static void SpawnVehicles(int vehiclesToSpawn, List<Sector> sectors)
        {
            for(int i = 0; i < vehiclesToSpawn; i++)
            {
                // A null position skips this iteration without a retry, so a pass may spawn fewer
                // vehicles than asked.
                Vector3? position = GetSpawnPosition(sectors);

                if(position.HasValue == false)
                    continue;
                
                IEnumerator coroutine = SpawnVehicle(position.Value, ++coroutineID);
                Core.Utils.CoroutineRunner.RunCoroutine(coroutine);
                coroutines.Add(coroutineID, coroutine);
            }
        }
        
        static IEnumerator SpawnVehicle(Vector3? position, int coroutineID)
        {
            // Delays fall in the first quarter of the interval, for example 0 to 2 seconds for an
            // 8 second interval, which spreads the spawns out.
            yield return new WaitForSeconds(RandomNumberGenerator.Instance.Range(0f, CityManager.CitySettings.VehicleGenerationUpdateInterval * 0.25f));
            City.Instance.VehicleCollection.SpawnVehicle(position.Value);
            coroutines.Remove(coroutineID);
        }

        static Vector3? GetSpawnPosition(List<Sector> sectors)
        {
            Vector3? position = null;
            Sector sector = sectors[RandomNumberGenerator.Instance.Range(0, sectors.Count)];
            // The first road tile among the sector's neighbors is used, so a given sector yields
            // the same position each time; the result is null if no neighbor is a road.
            List<CityTile> tiles = sector.GetSectorTilesNeighbors();

            foreach(CityTile tile in tiles)
            {
                if(tile.InfrastructureCompositeType.IsRoad() == false)
                    continue;

                position = CityUtils.IndexToWorld(tile.CityIndex, 1, 1);
                break;
            }

            return position;
        }
    }
}
