/*
 * A singleton that keeps pools of HomingObject instances, one pool per AnimatedSpriteType, built
 * from prefabs loaded from Resources. Initialize must run before Acquire, because it creates the
 * shared container and the Coin, Star and CreditCard pools. Acquire hands out an active object
 * parented under a container. DestroySingleton undoes the event registration and destroys the
 * container and the pools. When a DoKillAsyncOperations game event arrives, the manager destroys
 * its own instance.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using System;
using UnityEngine;
using UPool;
using DG.Tweening;

/// <summary>
/// A singleton class for adding homing objects in the world scene
/// </summary>
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.FX
{
    public class HomingObjectManager : BaseSingleton<HomingObjectManager>, IEventObserver
    {
        /// <summary> Size of the initial pool. </summary>
        private const int INITIAL_POOL_SIZE = 0;

        /// <summary>
        /// Container object.
        /// </summary>
        private const string CONTAINER_NAME = "Active HomingObjects Container";

        /// <summary> The container. </summary>
        private Transform container;

        /// <summary> The pool map. </summary>
        private readonly PoolMap<HomingObject> poolMap = new PoolMap<HomingObject>();


        /// <summary> The relay event types. </summary>
        private readonly Type[] relayEventTypes = { typeof(GameEvent) };

        /// <summary>
        /// Takes an object from the pool for the given type, turns it on, and parents it under
        /// customContainer, or under the shared container when customContainer is null. Position,
        /// destination and motion are left for the caller to set afterwards.
        /// </summary>
        public HomingObject Acquire(AnimatedSpriteType type, Transform customContainer = null)
        {
            var go = this.poolMap.GetPool(type).Acquire();

            go.gameObject.SetActive(true);

            // set container
            go.transform.SetParent(customContainer ?? container);

            return go;
        }

        /// <summary> Destroys the pools. </summary>
        private void DestroyPools()
        {
            // Pools are destroyed only when at least one pool exists.
            if (this.poolMap.PoolCount > 0)
            {
                this.poolMap.DestroyAllPools();
            }
        }

        /// <summary> Initialises this object. </summary>
        public override void Initialize()
        {
            // Objects acquired without a custom container are gathered under this new scene
            // object. DestroySingleton destroys it again.
            container = new GameObject(CONTAINER_NAME).transform;

            GameObject prefab = Resources.Load<GameObject>(ResourceReference.LoadedData.CoinAnimatedSprite);
            // Each pool is given INITIAL_POOL_SIZE as its starting size, which is zero here.
            this.poolMap.InitializePool(AnimatedSpriteType.Coin, INITIAL_POOL_SIZE, prefab);

            prefab = Resources.Load<GameObject>(ResourceReference.LoadedData.StarAnimatedSprite);
            this.poolMap.InitializePool(AnimatedSpriteType.Star, INITIAL_POOL_SIZE, prefab);

            prefab = Resources.Load<GameObject>(ResourceReference.LoadedData.CreditCardAnimatedSprite);
            this.poolMap.InitializePool(AnimatedSpriteType.CreditCard, INITIAL_POOL_SIZE, prefab);

            // Registering lets DoKillAsyncOperations reach HandleEvent. DestroySingleton removes
            // this registration again.
            EventRelay.Register(this, relayEventTypes);

            base.Initialize();
        }

        public override void DestroySingleton()
        {
            // Unregisters the same event types that Initialize registered, before the container
            // and pools are destroyed.
            EventRelay.Unregister(this, relayEventTypes);

            // Checks for null because the container exists only after Initialize has run.
            if (container != null)
            {
                Destroy(container.gameObject);
            }

            DestroyPools();

            base.DestroySingleton();
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is GameEvent)
            {
                switch ((GameEvent)gameEvent)
                {
                    // Any other GameEvent value, and any event that is not a GameEvent, is
                    // ignored.
                    case GameEvent.DoKillAsyncOperations:

                        // Destroy instance (along with its async operations).
                        HomingObjectManager.DestroyInstance();

                        break;
                }
            }
        }
    }
}
