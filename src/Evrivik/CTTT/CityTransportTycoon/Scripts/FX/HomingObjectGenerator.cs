using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using System;
using UnityEngine;

/// <summary>
/// Spawns homing objects in the world scene
/// </summary>
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.FX
{
    /// <summary>
    /// Emits one homing object every spawnRate seconds, fanned around a circle, and destroys itself
    /// after the last one.
    /// </summary>
    public class HomingObjectGenerator : MonoBehaviour, IEventObserver
    {
        //
        // DEV
        //

        /// <summary> Play on start. </summary>
        [Header("Debug - keep unchecked")]
        [SerializeField]
        private bool playOnStart;

        //
        // SPAWN TWEAKS
        //

        [Header("Spawn Tweaks")]
        /// <summary> Type of the sprite. </summary>
        [SerializeField]
        private AnimatedSpriteType spriteType;

        /// <summary> The minimum spawn amount. </summary>
        [SerializeField]
        private int minSpawnAmount = 10;

        /// <summary> The maximum spawn amount. </summary>
        [SerializeField]
        private int maxSpawnAmount = 10;

        /// <summary> The spawn rate. </summary>
        [SerializeField]
        private float spawnRate = 0.1f;

        /// <summary> The minimum spawn force. </summary>
        [SerializeField]
        private float minSpawnForce = 1f;

        /// <summary> The maximum spawn force. </summary>
        [SerializeField]
        private float maxSpawnForce = 5f;

        /// <summary> Amount of noise that should be applied to each object's spawn angle. </summary>
        [SerializeField]
        private float spawnAngleNoise = 5f;

        //
        // HOMING
        //

        /// <summary> The target type. </summary>
        public enum FXTargetType
        {
            // HUDStats targets.

            HUDStatsPlayerLevel,

            HUDStatsCity,

            HUDStatsPeeps,

            HUDStatsSatisfaction,

            HUDStatsHearts,

            HUDStatsCoins,

            HUDStatsCredits,


            // Custom coordinates are useful for tweaking particle systems without needing to run the game to visualize the result.
            /// <summary> The custom coordinates. </summary>
            CustomCoordinates
        }

        /// <summary> Destination. </summary>
        [Header("Destination")]
        [SerializeField]
        private FXTargetType destination;

        /// <summary> The custom coordinates. </summary>
        [SerializeField]
        private Vector2 customCoordinates;

        /// <summary> The delay before acceleration. </summary>
        [Header("Homing Tweaks")]
        [SerializeField]
        private float delayBeforeAcceleration = 1;

        /// <summary> Magnitude of the acceleration. </summary>
        [SerializeField]
        private float acceleration = 0.2f;

        /// <summary> The friction. </summary>
        [SerializeField]
        private float friction = 0.05f;

        /// <summary> Maximum speed. </summary>
        [SerializeField]
        private float maxSpeed = 10f;

        /// <summary> The stopping treshold. </summary>
        [SerializeField]
        private float stoppingTreshold = 0.1f;

        /// <summary> The goal reached treshold. </summary>
        [SerializeField]
        private float goalReachedTreshold = 2;

        #region State management

        /// <summary> True if the object is currently running. </summary>
        private bool running = false;

        /// <summary> The timer. </summary>
        private float timer;

        /// <summary> Number of spawns. </summary>
        private int spawnCount;

        /// <summary> The angle step. </summary>
        private float angleStep;

        private Vector3 selectedDest = Vector3.zero;

        private readonly Type[] relayEventTypes = { typeof(GameEvent) };

        #endregion

        /// <summary>
        /// Returns the configured target type, not the chosen position.
        /// </summary>
        public FXTargetType Destination
        {
            get
            {
                return this.destination;
            }
        }

        /// <summary>
        /// Call before Play. It is ignored for CustomCoordinates, and a zero vector counts as
        /// unset.
        /// </summary>
        public void SetDestination(Vector3 target)
        {
            selectedDest = target;
        }

        /// <summary> Play homing objects, assuming all parameters have been set. </summary>
        public void Play()
        {
            StartEffect();
        }

        /// <summary> Awakes this object. </summary>
        private void Awake()
        {
            EventRelay.Register(this, relayEventTypes);
        }

        /// <summary> Starts this object. </summary>
        private void Start()
        {
            if (playOnStart)
            {
                StartEffect();
            }
        }

        /// <summary> Updates this object. </summary>
        private void Update()
        {
            if (!running)
            {
                return;
            }

            // Exit if the time delta is not correct.
            if (Time.time - timer < spawnRate)
            {
                // StartEffect does not reset timer, so the first object can spawn on the first
                // frame after Play.
                return;
            }

            // Reset timer.
            timer = Time.time;

            // Request a homing object.
            var go = HomingObjectManager.Instance.Acquire(spriteType, this.transform.parent);
            go.transform.position = this.transform.position;

            // Initialize destinations.
            go.Initialize(this.transform.position, OnDestinationReachedByObject);
            // Set after Initialize, which leaves Destination untouched.
            go.Destination = selectedDest;

            // Initialize angle and force.
            var rotationQuaternion = Quaternion.AngleAxis(spawnCount * (this.angleStep + UnityEngine.Random.Range(-this.spawnAngleNoise, this.spawnAngleNoise)), Vector3.forward);

            // The angle is spawnCount × (angleStep ± noise), counting down. With 10 spawns at 36°
            // the objects go out at 360°, 324° … 36°. Noise is multiplied too: ±5 at count 10 is
            // up to ±50°.
            go.Velocity = rotationQuaternion * Vector3.up * UnityEngine.Random.Range(this.minSpawnForce, this.maxSpawnForce);
            go.Acceleration = this.acceleration;
            go.Friction = this.friction;
            go.AwakeningTime = this.delayBeforeAcceleration;
            go.MaxSpeed = this.maxSpeed;
            go.StopTreshold = this.stoppingTreshold;
            // Set through the properties so the squared thresholds are updated.
            go.SatisfactoryGoalDistance = this.goalReachedTreshold;

            // Decrement spawn count.
            spawnCount--;

            // Check for self destruct.
            if (spawnCount <= 0)
            {
                running = false;

                // Reset so a later SetDestination is not shadowed.
                selectedDest = Vector3.zero;

                // Self destruct on spawn count exceeded        (NOOOOOOO).
                SelfDestruct();
            }
        }

        /// <summary> Starts an effect. </summary>
        private void StartEffect()
        {

            // Int Random.Range excludes the maximum. Min 10 and max 10 yield 10, while 5 and 10
            // yield 5 to 9.
            spawnCount = UnityEngine.Random.Range(this.minSpawnAmount, this.maxSpawnAmount);
            // Spreads spawns evenly over a full turn, e.g. 10 gives 36°.
            this.angleStep = 360f / spawnCount;

            // Chosen once per effect, and every object in the burst shares it.
            SelectDestination();

            this.running = true;
        }

        /// <summary> Selects the destination. </summary>
        private void SelectDestination()
        {
            // Pre-configured target.
            if (this.destination == FXTargetType.CustomCoordinates)
            {
                // The Vector2 becomes a Vector3 with z = 0.
                this.selectedDest = this.customCoordinates;
            }
            // Set in code.
            else if (selectedDest == Vector3.zero)
            {
                // A target at the world origin is treated as unset and replaced by this object's
                // position.
                selectedDest = this.transform.position;
            }
        }

        /// <summary> Executes the destination reached by object action. </summary>
        private void OnDestinationReachedByObject()
        {
            // nothing to do
        }

        /// <summary> Self destruct. </summary>
        private void SelfDestruct()
        {
            // Unregistered before Destroy so the relay keeps no reference to a destroyed object.
            EventRelay.Unregister(this, relayEventTypes);

            Destroy(this.gameObject);
        }

        /// <summary> Handles the event. </summary>
        /// <param name="gameEvent">    Event describing the game. </param>
        /// <param name="data">         The data. </param>
        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is GameEvent)
            {
                switch ((GameEvent)gameEvent)
                {
                    // Destroys the generator even mid-burst. Objects already spawned keep flying.
                    case GameEvent.DoKillAsyncOperations:

                        // self-destruct object (along with its async operations).                        
                        SelfDestruct();
                        break;

                    default:

                        break;

                }
            }
        }
    }
}
