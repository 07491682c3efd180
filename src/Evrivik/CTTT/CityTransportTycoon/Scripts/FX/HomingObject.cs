using UPool;
using System;
using UnityEngine;

/// <summary>
/// Homing object - uses the UPool framework to easily support multiple use cases and sprite types.
/// </summary>
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.FX
{
    /// <summary>
    /// Pooled sprite that flies out on its initial velocity, waits AwakeningTime, then accelerates
    /// toward Destination and recycles itself on arrival.
    /// </summary>
    public class HomingObject : MonoBehaviour, IPoolable
    {
        /// <summary> The time at which to start homing. </summary>
        public float AwakeningTime;

        /// <summary> The destination. </summary>
        public Vector3 Destination;

        /// <summary> The velocity. </summary>
        public Vector3 Velocity;

        /// <summary> The acceleration. </summary>
        public float Acceleration;

        /// <summary> The friction. </summary>
        public float Friction;

        /// <summary> The start time. </summary>
        private float startTime;

        /// <summary> Action taken if the target destination is reached. </summary>
        private Action targetReached;

        /// <summary> Satisfactory effect goal distance, when it's time to recycle this object (OMG! NOOOO!!!). </summary>
        private float satisfactoryDist = 0;

        /// <summary> Maximum velocity </summary>
        private float velocityMax = 0;

        /// <summary> Minimum velocity. </summary>
        private float velocityMin = 0;

        /// <summary> Square satisfactory distance. </summary>
        private float sqrSatisfactoryDist = 0;

        /// <summary> Square maximum velocity. </summary>
        private float sqrVelocityMax = 0;

        /// <summary> Square minimum velocity. </summary>
        private float sqrVelocityMin = 0;

        /// <summary> The owner object's pool. </summary>
        private AbstractPool owner;

        /// <summary> Distance to the destination under which it is considered reached. </summary>
        public float SatisfactoryGoalDistance
        {
            get
            {
                return this.satisfactoryDist;
            }
            set
            {
                this.satisfactoryDist = value;
                // Squared copies let Update compare against sqrMagnitude without a square root,
                // e.g. threshold 2 is stored as 4. Set through these properties only.
                this.sqrSatisfactoryDist = Mathf.Pow(this.satisfactoryDist, 2f);
            }
        }

        /// <summary> Maximum speed. </summary>
        public float MaxSpeed
        {
            get
            {
                return this.velocityMax;
            }
            set
            {
                this.velocityMax = value;
                this.sqrVelocityMax = Mathf.Pow(this.velocityMax, 2f);
            }
        }

        /// <summary> Speed under which the object is stopped. </summary>
        public float StopTreshold
        {
            get
            {
                return this.velocityMin;
            }
            set
            {
                this.velocityMin = value;
                this.sqrVelocityMin = Mathf.Pow(this.velocityMin, 2f);
            }
        }

        /// <summary> Initializes this object. </summary>
        /// <param name="startPosition">        The start position. </param>
        /// <param name="onDestinationReached"> (Optional) Action taken if the destination is reached. </param>
        public void Initialize(Vector3 startPosition, Action onDestinationReached = null)
        {
            // Call after acquiring from the pool. It clears the start time, velocity and callback
            // left from the previous use, so set Velocity afterwards.
            this.transform.position = startPosition;

            // Reset homing properties.
            this.startTime = Time.time;
            this.Velocity = Vector3.zero;
            this.targetReached = onDestinationReached;
        }

        /// <summary> Ready for collection. </summary>
        public void Recycle()
        {
            // Deactivated first. Without an owner pool the object just stays inactive.
            this.gameObject.SetActive(false);

            if (this.owner != null)
            {
                this.owner.Recycle(this);
            }
        }

        /// <summary> Updates this object. </summary>
        private void Update()
        {
            // Apply friction.
            this.Velocity *= 1 - this.Friction;

            // Compute delta to destination.
            var deltaVector = this.Destination - this.transform.position;

            // Check if homing is started and apply acceleration
            if (Time.time - this.startTime > this.AwakeningTime)
            {
                // Check if destination reached.
                if (deltaVector.sqrMagnitude < this.sqrSatisfactoryDist)
                {
                    // Invoke destination reached.
                    if (targetReached != null)
                    {
                        targetReached();
                        // Cleared so the callback runs at most once per Initialize.
                        targetReached = null;
                    }

                    // Enable "recycling" (disable this object).
                    Recycle();

                    // Return so a recycled object is not moved again this frame.
                    return;
                }

                var delta = deltaVector;

                // Pull grows with remaining distance: delta 10, acceleration 0.2 and deltaTime
                // 0.02 add 0.04 per frame.
                this.Velocity += delta * this.Acceleration * Time.deltaTime;
            }

            // Cap maximum/minimum velocity.
            if (this.Velocity.sqrMagnitude > this.sqrVelocityMax)
            {
                // Velocity is added to position each frame without deltaTime, so MaxSpeed is a
                // distance per frame. Friction is likewise per frame: 0.05 keeps 95%.
                this.Velocity = this.Velocity.normalized * this.MaxSpeed;
            }
            else if (this.Velocity.sqrMagnitude < this.sqrVelocityMin)
            {
                // Below StopTreshold motion stops, which brings the outward burst to rest before
                // homing starts.
                this.Velocity = Vector3.zero;
            }

            // Apply translation.
            this.transform.position += this.Velocity;
        }

        #region Pool: IPoolable implementation

        /// <summary> Initializes this object. </summary>
        /// <param name="owner">    The owner. </param>
        void IPoolable.Init(AbstractPool owner)
        {
            // Kept so Recycle can hand the object back to its pool.
            this.owner = owner;
        }

        /// <summary> Destroys this object. </summary>
        void IPoolable.Destroy()
        {
            Destroy(this.gameObject);
        }

        /// <summary> Executes the allocate action by uPool. </summary>
        void IPoolable.OnAllocate()
        {
        }

        /// <summary> Executes the deallocate action by uPool. </summary>
        void IPoolable.OnDeallocate()
        {
        }

        #endregion
    }
}
