/*
 * Owns the live decoration vehicles and the per-type object pools they come from. Initialize
 * builds one pool per entry of the decoration vehicle database under a new container object.
 * SpawnVehicle acquires from a random type's pool, places the vehicle and starts its movement from
 * a road address found at its position. RemoveVehicle takes a vehicle out of the list, recycles it
 * and updates city stats. Counting, random removal and show/hide all work on the same list, which
 * Destroy clears together with the pools.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles
{
    public class VehicleCollection
    {
        const int INITIAL_POOL_SIZE = 10;
        const string VEHICLE_CONTAINER_NAME = "DecorationVehicleContainer";

        GameObject vehicleContainer;
        readonly Dictionary<int, Pool<CityVehicle>> pools = new Dictionary<int, Pool<CityVehicle>>();
        readonly List<CityVehicle> vehicles = new List<CityVehicle>();
        /// <summary>
        /// Counts only vehicles that found a start address; CongestionSystem reads it to size each
        /// pass.
        /// </summary>
        public int VehicleCount => vehicles.Count;

        public void Initialize()
        {
            vehicleContainer = new GameObject(VEHICLE_CONTAINER_NAME);

            foreach(KeyValuePair<int, Data.StaticData.Vehicles.CityVehicleData> pair in GameDatabase.Instance.DecorationVehicleDatabase)
            {
                Data.StaticData.Vehicles.CityVehicleData data = GameDatabase.Instance.GetDecorationVehicleData(pair.Key);
                
                string path = data.GetAssetPath();
                GameObject gameObject = Resources.Load<GameObject>(path);
                // SpawnVehicle looks pools up by data.uid, so that uid must be one of these keys
                // or the dictionary indexer throws.
                pools.Add(pair.Key, new Pool<CityVehicle>(INITIAL_POOL_SIZE, gameObject, null, true));
            }
        }

        public void Destroy()
        {
            if(vehicleContainer != null)
                Object.Destroy(vehicleContainer);

            vehicles.Clear();
            
            foreach(KeyValuePair<int, Pool<CityVehicle>> pair in pools)
            {
                pair.Value.Destroy(true);
            }
            
            pools.Clear();
        }

        public ReadOnlyCollection<CityVehicle> GetVehicles()
        {
            // Returns a read-only view over the live list, not a copy, so it reflects later spawns
            // and removals.
            return vehicles.AsReadOnly();
        }

        public void RemoveRandomVehicles(int amountToRemove)
        {
            for(int i = 0; i < amountToRemove; i++)
            {
                // Stops early when the list runs out: asking for 5 with 3 alive removes all 3.
                if(vehicles.Count <= 0)
                    return;
                
                CityVehicle vehicle = vehicles[RandomNumberGenerator.Instance.Range(0, vehicles.Count)];
                RemoveVehicle(vehicle);
            }
        }

        public void SpawnVehicle(Vector3 position)
        {
            Data.StaticData.Vehicles.CityVehicleData data = GameDatabase.Instance.GetRandomDecorationVehicleData();
            CityVehicle vehicle = pools[data.uid].Acquire();
            vehicle.Data = data;
            vehicle.transform.SetParent(vehicleContainer.transform);
            vehicle.transform.position = position;
            
            PathAddress address = PathNetworkUtil.FindStartingAddress(City.Instance.PathManager.RoadNetwork, position);

            // No road address exists at this position. The vehicle was never added to the list and
            // goes straight back through RemoveVehicle.
            if(address == null)
            {
                RemoveVehicle(vehicle);
                return;
            }
            
            vehicle.InitializeMovement(address);
            vehicles.Add(vehicle);
            CityManager.CityStats.IncrementVehicleCount(vehicle.Data);
        }

        public void RemoveVehicle(CityVehicle vehicle)
        {
            vehicles.Remove(vehicle);
            vehicle.Recycle();
            CityManager.CityStats.DecrementVehicleCount(vehicle.Data);
        }

        public void HideVehicles()
        {
            foreach(CityVehicle vehicle in vehicles)
            {
                vehicle.Hide();
            }
        }

        public void ShowVehicles()
        {
            // Iterates a copy because RemoveVehicle below changes the list, which would break a
            // foreach over the list itself.
            List<CityVehicle> vehiclesCopy = new List<CityVehicle>(vehicles);
            
            foreach(CityVehicle vehicle in vehiclesCopy)
            {
                vehicle.Show();

                // A path that is still valid on the current road network keeps going. Any other
                // vehicle is restarted from its position or removed.
                if(PathNetworkUtil.IsPathValid(vehicle.MovementController.CurrentPath.GetNodes(), City.Instance.PathManager.RoadNetwork))
                    continue;

                PathAddress address = PathNetworkUtil.FindStartingAddress(City.Instance.PathManager.RoadNetwork, vehicle.transform.position);

                if(address == null)
                {
                    RemoveVehicle(vehicle);
                    continue;
                }
                
                vehicle.InitializeMovement(address);
            }
        }

        /// <summary>
        /// Calls to this method are compiled out unless the DEV symbol is defined.
        /// </summary>
        [Conditional("DEV")]
        public void ClearVehicles()
        {
            List<CityVehicle> vehiclesCopy = new List<CityVehicle>(vehicles);
            
            foreach(CityVehicle vehicle in vehiclesCopy)
            {
                RemoveVehicle(vehicle);
            }
        }
    }
}
