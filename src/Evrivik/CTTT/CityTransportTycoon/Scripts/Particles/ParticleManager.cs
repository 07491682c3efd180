/*
 * Plays pooled particle effects at world positions. Initialize creates a scene object to parent
 * every played effect under, then loads one prefab per effect key from Resources and builds a pool
 * for each. The keys are either ParticleType or ResourceTypeEnum values, both passed as
 * IComparable. The Play overloads raise the position by the height of a collider or bounds, then
 * take an instance from the key's pool and start it. Destroy tears down the container and every
 * pool. Play needs Initialize to have run, because it reads the container's transform.
 */
using System;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Particles
{
    public static class ParticleManager
    {
        /// <summary>
        /// Passed as the starting size of every pool that InitializePoolType builds.
        /// </summary>
        const int INITIAL_POOL_SIZE = 30;
        const string PARTICLE_CONTAINER_NAME = "ParticleContainer";

        /// <summary>
        /// Holds one pool per effect key; Play looks pools up with the same key value given at
        /// initialization.
        /// </summary>
        static readonly PoolMap<ParticleObject> poolMap = new PoolMap<ParticleObject>();
        static GameObject particleContainer;

        public static void Initialize()
        {
            particleContainer = new GameObject(PARTICLE_CONTAINER_NAME);

            // Each effect key is paired with a Resources path from ResourceReference.LoadedData.
            InitializePoolType(ParticleType.NeedsUpdated, ResourceReference.LoadedData.NeedsUpdatedParticles);
            InitializePoolType(ParticleType.NeedsResolved, ResourceReference.LoadedData.NeedsResolvedParticles);
            InitializePoolType(ParticleType.Construction, ResourceReference.LoadedData.ConstructionParticles);
            InitializePoolType(ParticleType.BuildingPlaced2x2, ResourceReference.LoadedData.BuildingPlacedParticles2x2);
            InitializePoolType(ParticleType.BuildingPlaced2x4, ResourceReference.LoadedData.BuildingPlacedParticles2x4);
            InitializePoolType(ParticleType.BuildingPlaced4x4, ResourceReference.LoadedData.BuildingPlacedParticles4x4);
            InitializePoolType(ParticleType.BuildingPlaced6x6, ResourceReference.LoadedData.BuildingPlacedParticles6x6);
            InitializePoolType(ParticleType.Coins3dAward, ResourceReference.LoadedData.Coins3dAward);
            InitializePoolType(ParticleType.ChallengeSectorNeedsMet, ResourceReference.LoadedData.ChallengeSectorNeedsMetParticles);

            // Resource types share the map with the ParticleType keys, so callers can pass a
            // ResourceTypeEnum straight to Play.
            InitializePoolType(ResourceTypeEnum.Shoppers, ResourceReference.LoadedData.ShopperNeedsMetParticles);
            InitializePoolType(ResourceTypeEnum.Workers, ResourceReference.LoadedData.WorkerNeedsMetParticles);
            InitializePoolType(ResourceTypeEnum.Tourists, ResourceReference.LoadedData.TouristSectorNeedsMetParticles);
            InitializePoolType(ResourceTypeEnum.Food, ResourceReference.LoadedData.FoodNeedsMetParticles);
            InitializePoolType(ResourceTypeEnum.Fashion, ResourceReference.LoadedData.FasionNeedsMetParticles);
            InitializePoolType(ResourceTypeEnum.Electronics, ResourceReference.LoadedData.ElectronicsNeedsMetParticles);
            InitializePoolType(ResourceTypeEnum.BuildingMaterials, ResourceReference.LoadedData.BuildingMaterialNeedsMetParticles);
            InitializePoolType(ResourceTypeEnum.Goods, ResourceReference.LoadedData.GoodsNeedsMetParticles);
        }


        public static void Destroy()
        {
            // The guard lets Destroy be called before Initialize; destroying the container also
            // destroys any effect instances parented under it.
            if (particleContainer != null)
            {
                UnityEngine.Object.Destroy(particleContainer);
            }

            // Releases every pool whether or not the container existed.
            poolMap.DestroyAllPools();
        }

        /// <summary>
        /// Play at world coordinates given the provided BoxCollider
        /// </summary>
        /// <param name="type">ParticleType to play if Particle Type is null, Effect ResourceTypeEnum</param>
        /// <param name="basePosition">Center lower coordinates of box collider</param>
        /// <param name="boxCollider">Bounds from this will determine height</param>
        public static ParticleObject Play(IComparable type, Vector3 basePosition, BoxCollider boxCollider)
        {
            return Play(type, basePosition, boxCollider.bounds);
        }


        /// <summary>
        /// Play at world coordinates given the provided Bounds
        /// </summary>
        /// <param name="type">ParticleType to play if Particle Type is null, Effect ResourceTypeEnum</param>
        /// <param name="basePosition">Center lower coordinates of box collider</param>
        /// <param name="bounds">This will determine height</param>
        public static ParticleObject Play(IComparable type, Vector3 basePosition, Bounds bounds)
        {
            // Adds the top of the bounds to the base height. A base y of 2 and a bounds.max.y of 5
            // give y = 7, while x and z stay at the base position.
            Vector3 position = new Vector3(basePosition.x, basePosition.y + bounds.max.y, basePosition.z);
            
            return Play(type, position);
        }

        /// <summary>
        /// Play at world coordinates
        /// </summary>
        /// <param name="type">ParticleType to play if Particle Type is null, Effect ResourceTypeEnum</param>
        public static ParticleObject Play(IComparable type, Vector3 position)
        {
            // Takes an instance from the key's pool; the object is activated before it is
            // positioned and played.
            ParticleObject particle = poolMap.GetPool<IComparable>(type).Acquire();
            particle.gameObject.SetActive(true);
            particle.transform.position = position;
            // Parenting after the position is set keeps the world position, because assigning
            // Transform.parent preserves world coordinates.
            particle.transform.parent = particleContainer.transform;
            particle.Play();

            return particle;
        }

        static void InitializePoolType(IComparable type, string assetPath)
        {
            // If the path doesn't resolve to a ParticleObject prefab, Load returns null and the
            // next line throws.
            ParticleObject particle = Resources.Load<ParticleObject>(assetPath);
            poolMap.InitializePool(type, INITIAL_POOL_SIZE, particle.gameObject, null, true);
        }
    }
}
