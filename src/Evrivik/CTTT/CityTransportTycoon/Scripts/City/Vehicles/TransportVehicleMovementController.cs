/*
 * Movement controller for transport vehicles. It swaps the base path network for the assigned
 * transport line network and routes with PathFinder.GenerateTransportVehicleRoute from the current
 * address.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles
{
    public class TransportVehicleMovementController : CityVehicleMovementController
    {
        public TransportLinePathNetwork TransportLineNetwork { get; set; }

        public TransportVehicleMovementController(Transform transform) : base(transform){}
        
        /// <summary>
        /// This is null until TransportLineNetwork is assigned, so no path should be searched
        /// before then.
        /// </summary>
        public override PathNetwork PathNetwork => TransportLineNetwork;

        protected override List<PathNode> FindPath()
        {
            return PathFinder.GenerateTransportVehicleRoute(PathNetwork, CurrentAddress);
        }
    }
}
