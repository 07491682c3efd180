/*
 * Holds the asset paths the game loads at runtime: prefabs, the world map texture, the JSON text
 * assets for a new game, particle, sprite and FX prefabs, and a table that maps each map section
 * to a texture path. Callers reach a single shared copy through the static LoadedData property.
 * The first read loads the asset from Resources and clones it, and every later read returns that
 * cached clone. All the other members are read-only getters over serialized fields, except
 * GetMapSectionTextureByMapSectionId, which looks a section up in the serialized list.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.Highlight;
using UnityEngine;
using System.Collections.Generic;
using System;
using Evrivik.Core.Attributes;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects
{
    public class ResourceReference : ScriptableObject
    {
        /// <summary>
        /// Cache behind LoadedData. It stays null until the first read and then holds the
        /// instantiated clone, not the asset that Resources.Load returned.
        /// </summary>
        private static ResourceReference loadedData;

        /// <summary>
        /// Header and Space only group the fields in the Inspector. Each field stores a path
        /// string, not an asset reference, and its AssetPath attribute is given the asset type the
        /// path is expected to point to.
        /// </summary>
        [Header("Misc")]
        [SerializeField, AssetPath(typeof(GameObject))]
        private string cityTilePath;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string debugCityTilePath;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string cityTileUVManagerPath;
        [SerializeField, AssetPath(typeof(Texture2D))]
        private string worldMapPath;
        [SerializeField, AssetPath(typeof(HighlightPanel))]
        private string highlightPanelPath;

        /// <summary>
        /// TextAsset paths read through the NewGame* properties. These hold the starting data for a
        /// new game, one file each for entities, infrastructure, sectors, missions, player and
        /// wallet.
        /// </summary>
        [Space]
        [Header("JSON Files")]
        [SerializeField, AssetPath(typeof(TextAsset))]
        private string newGameEntities;
        [SerializeField, AssetPath(typeof(TextAsset))]
        private string newGameInfrastructure;
        [SerializeField, AssetPath(typeof(TextAsset))]
        private string newGameSectors;
        [SerializeField, AssetPath(typeof(TextAsset))]
        private string newGameMissions;
        [SerializeField, AssetPath(typeof(TextAsset))]
        private string newGamePlayer;
        [SerializeField, AssetPath(typeof(TextAsset))]
        private string newGameWallet;

        [Space]
        [Header("Particles")]
        [SerializeField, AssetPath(typeof(GameObject))]
        private string needsUpdatedParticles;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string needsResolvedParticles;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string constructionParticles;
        /// <summary>
        /// One placement effect per building footprint size. A caller must pick the field that
        /// matches the footprint, because nothing here maps a size to a path.
        /// </summary>
        [SerializeField, AssetPath(typeof(GameObject))]
        private string buildingPlacedParticles2x2;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string buildingPlacedParticles2x4;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string buildingPlacedParticles4x4;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string buildingPlacedParticles6x6;

        [SerializeField, AssetPath(typeof(GameObject))]
        private string challengeSectorNeedsMetParticles;

        [SerializeField, AssetPath(typeof(GameObject))]
        private string buildingMaterialNeedsMetParticles;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string electronicsNeedsMetParticles;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string fasionNeedsMetParticles;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string foodNeedsMetParticles;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string goodsNeedsMetParticles;

        [SerializeField, AssetPath(typeof(GameObject))]
        private string shopperNeedsMetParticles;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string touristSectorNeedsMetParticles;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string workerNeedsMetParticles;

        [Space]
        [Header("Animated Sprites")]
        [SerializeField, AssetPath(typeof(GameObject))]
        private string coinAnimatedSprite;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string starAnimatedSprite;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string creditCardAnimatedSprite;

        [Space]
        [Header("FX")]
        [SerializeField, AssetPath(typeof(GameObject))]
        private string coinsReceived;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string starsReceived;
        [SerializeField, AssetPath(typeof(GameObject))]
        private string creditCardsReceived;

        [Space]
        [Header("3D FX")]
        [SerializeField, AssetPath(typeof(GameObject))]
        private string coins3dAward;

        [Space]
        [Header("Card Reveal")]
        [SerializeField, AssetPath(typeof(GameObject))]
        private string CardRevealAnimationPrefab;

        [Space]
        [Header("World UI Elements")]
        [SerializeField, AssetPath(typeof(GameObject))]
        private string TransportLineResourcePrefab;

        /// <summary>
        /// Serialized list, not a dictionary. Lookups scan it in order, and duplicate section
        /// entries are allowed, with the earliest entry taking effect.
        /// </summary>
        [Header("MapIslands")]
        [SerializeField]
        private List<MapSectionKeyValuePair> mapSections = new List<MapSectionKeyValuePair>();

        /// <summary>
        /// Lazily loads the settings asset once and hands out the same instance afterwards.
        /// </summary>
        public static ResourceReference LoadedData
        {
            get
            {
                // The Unity Object null check also treats a destroyed clone as null, so a
                // destroyed cached copy is reloaded on the next read instead of being returned.
                if (loadedData == null)
                {
                    // Instantiate makes a runtime copy, so changes to the returned object do not
                    // alter the asset that was loaded. If no asset exists at this Resources path,
                    // Load returns null and Instantiate fails.
                    loadedData = Instantiate(Resources.Load<ResourceReference>("ScriptableObjects/ResourceReference"));
                }
                return loadedData;
            }
        }

        public string CityTilePath
        {
            get { return cityTilePath; }
        }

        public string DebugTilePath
        {
            get { return debugCityTilePath; }
        }

        public string CityTileUVManagerPath
        {
            get { return cityTileUVManagerPath; }
        }

        public string WorldMapPath
        {
            get { return worldMapPath; }
        }

        public string HighlightPanelPath
        {
            get { return highlightPanelPath; }
        }

        public string NewGameEntities
        {
            get { return newGameEntities; }
        }

        public string NewGameInfrastructure
        {
            get { return newGameInfrastructure; }
        }

        public string NewGameSectors
        {
            get { return newGameSectors; }
        }

        public string NewGameMissions
        {
            get { return newGameMissions; }
        }

        public string NewGamePlayer
        {
            get { return newGamePlayer; }
        }

        public string NewGameWallet
        {
            get { return newGameWallet; }
        }

        public string NeedsUpdatedParticles
        {
            get { return needsUpdatedParticles; }
        }

        public string NeedsResolvedParticles
        {
            get { return needsResolvedParticles; }
        }

        public string ConstructionParticles
        {
            get { return constructionParticles; }
        }

        public string BuildingPlacedParticles2x2
        {
            get { return buildingPlacedParticles2x2; }
        }

        public string BuildingPlacedParticles2x4
        {
            get { return buildingPlacedParticles2x4; }
        }

        public string BuildingPlacedParticles4x4
        {
            get { return buildingPlacedParticles4x4; }
        }

        public string BuildingPlacedParticles6x6
        {
            get { return buildingPlacedParticles6x6; }
        }

        public string ChallengeSectorNeedsMetParticles
        {
            get { return challengeSectorNeedsMetParticles; }
        }

        public string BuildingMaterialNeedsMetParticles
        {
            get { return buildingMaterialNeedsMetParticles; }
        }

        public string ElectronicsNeedsMetParticles
        {
            get { return electronicsNeedsMetParticles; }
        }

        public string FasionNeedsMetParticles
        {
            get { return fasionNeedsMetParticles; }
        }

        public string FoodNeedsMetParticles
        {
            get { return foodNeedsMetParticles; }
        }

        public string GoodsNeedsMetParticles
        {
            get { return goodsNeedsMetParticles; }
        }

        public string ShopperNeedsMetParticles
        {
            get { return shopperNeedsMetParticles; }
        }

        public string TouristSectorNeedsMetParticles
        {
            get { return touristSectorNeedsMetParticles; }
        }

        public string WorkerNeedsMetParticles
        {
            get { return workerNeedsMetParticles; }
        }

        public string CoinAnimatedSprite
        {
            get { return coinAnimatedSprite; }
        }

        public string StarAnimatedSprite
        {
            get { return starAnimatedSprite; }
        }

        public string CreditCardAnimatedSprite
        {
            get { return creditCardAnimatedSprite; }
        }

        public string FXCoinsReceived
        {
            get { return coinsReceived; }
        }

        public string FXStarsReceived
        {
            get { return starsReceived; }
        }

        public string FXCreditCardsReceived
        {
            get { return creditCardsReceived; }
        }

        public string Coins3dAward
        {
            get { return coins3dAward; }
        }

        public string CardRevealAnimationPrefabPath
        {
            get { return CardRevealAnimationPrefab; }
        }

        public string TransportLineResourcePrefabPath
        {
            get { return TransportLineResourcePrefab; }
        }

        /// <summary>
        /// Linear search that returns the resourcePath of the first pair whose mapSection matches.
        /// For example, if the list holds two entries for the same section with paths A then B, A
        /// is returned. A section with no entry yields string.Empty, never null, so callers should
        /// test for an empty string.
        /// </summary>
        public string GetMapSectionTextureByMapSectionId(Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.MapSectionsEnum mapSection)
        {
            foreach (MapSectionKeyValuePair pair in mapSections)
            {
                if (pair.mapSection == mapSection)
                {
                    return pair.resourcePath;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Serializable so Unity can store the mapSections list inside the asset and edit it in the
        /// Inspector. It is private, so only this class reads it.
        /// </summary>
        [Serializable]
        private struct MapSectionKeyValuePair
        {
            public Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.MapSectionsEnum mapSection;
            [AssetPath(typeof(Texture2D))]
            public string resourcePath;
        }
    }
}
