/*
 * Moves a pooled vehicle object along a path through its movement controller, advancing it each
 * frame only while the controller has a current address. Awake builds the controller and routes
 * its invalid-path callback, which by default hides the vehicle; subclasses can replace either.
 * InitializeMovement must be given a start address before the vehicle moves. Returning the vehicle
 * to the pool clears that address.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles
{
    public class CityVehicle : MonoBehaviour, IPoolable
    {
        private AbstractPool owner;

        public CityVehicleData Data { get; set; }

        public CityVehicleMovementController MovementController { get; protected set; }

        protected virtual void Awake()
        {
            // The controller must exist before the callback is assigned, so an override of
            // InitializeController has to set MovementController.
            InitializeController();
            MovementController.OnInvalidPath = OnInvalidPath;
        }

        private void Update()
        {
            // A null address means no movement is set up, so the controller is not updated that
            // frame.
            if (MovementController.CurrentAddress != null)
            {
                MovementController.Update(Time.deltaTime);
            }
        }

        protected virtual void InitializeController()
        {
            MovementController = new CityVehicleMovementController(transform);
        }

        /// <summary>
        /// The default reaction only deactivates the object; it stays out of the pool until Recycle
        /// is called.
        /// </summary>
        protected virtual void OnInvalidPath()
        {
            Hide();
        }

        public void InitializeMovement(PathAddress startAddress)
        {
            MovementController.InitializeMovement(transform.position, startAddress);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Recycle()
        {
            // A vehicle not created by a pool has no owner and is destroyed instead.
            if (owner != null)
            {
                owner.Recycle(this);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void Init(AbstractPool owner)
        {
            this.owner = owner;
        }

        public void OnAllocate()
        {
        }

        public void OnDeallocate()
        {
            // Clearing the address keeps Update from moving a pooled vehicle until a new address
            // is set.
            MovementController.CurrentAddress = null;
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
