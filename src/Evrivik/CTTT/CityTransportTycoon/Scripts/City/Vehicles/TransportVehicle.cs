/*
 * Adapts the base city vehicle to move along a transport line network. It installs a
 * TransportVehicleMovementController and hides the vehicle whenever no valid path exists.
 */
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles
{
    public class TransportVehicle : CityVehicle
    {
        public TransportVehicleMovementController Controller => MovementController as TransportVehicleMovementController;

        protected override void InitializeController()
        {
            MovementController = new TransportVehicleMovementController(transform);
        }

        public void InitializeMovement(TransportLinePathNetwork pathNetwork, PathAddress startAddress)
        {
            // The network must be set before movement starts, because the controller's PathNetwork
            // and FindPath read it.
            Controller.TransportLineNetwork = pathNetwork;
            InitializeMovement(startAddress);

            if(Controller.HasValidPath() == false)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// An invalid path hides the vehicle, matching the check in InitializeMovement.
        /// </summary>
        protected override void OnInvalidPath()
        {
            Hide();
        }
    }
}
