/*
 * Builds and refreshes the logical tile grid from a square world bitmap loaded from Resources. A
 * white pixel becomes ground. Any other pixel becomes Invalid when a locked map-section texture
 * has an exact red pixel there, and None otherwise. Map sections count as locked when their
 * content is not available. GenerateCity fills in missing or invalid infrastructure data, creates
 * every CityTile and then links each tile to its four neighbours; UpdateCity later reapplies types
 * to existing tiles whose data is invalid.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Debugging;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.MapSections;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Infrastructure;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Debug = Evrivik.Core.Debugging.DebugTools;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra {
    public static class WorldGenerator {
        private static Transform cityContainer;

        public static void Initialize() {
            cityContainer = new GameObject().transform;
            cityContainer.Reset();
            cityContainer.name = "CityTilesContainer";
        }

        // Creates a logical world representation out of the world bitmap
        // modifying the inputted CityTile arrays
        public static void GenerateCity(CityTile[][] cityTiles, InfrastructureData infrastructureData, int citySize) {
            var worldBitmap = Resources.Load<Texture2D>(ResourceReference.LoadedData.WorldMapPath);
            // Locked sections are gathered before the world bitmap is checked; only textures that
            // pass IsBitmapValid are kept.
            var lockedAreas = GetLockedAreas(citySize);
            
            // A missing or wrongly sized bitmap returns with no tiles created and no neighbours
            // linked.
            if (!IsBitmapValid(worldBitmap, citySize)) {
                return;
            }

            // The counters are bytes, so this relies on citySize being at most 255.
            for (byte x = 0; x < citySize; x++) {
                for (byte y = 0; y < citySize; y++) {
                    // Needs an exact colour match, so an off-white pixel counts as not ground.
                    var isGround = worldBitmap.GetPixel(x, y) == Color.white;
                    var isLocked = IsAreaLockedAtPosition(x, y, lockedAreas, citySize);
                    // Valid saved data is kept as it is. Missing or invalid data is rebuilt, for
                    // example as Invalid for a non-white pixel under a locked section's red pixel,
                    // or as None for a non-white pixel outside every locked section.
                    if (infrastructureData[x, y] == null || infrastructureData[x, y].IsInvalid()) {
                        var type = isGround ? InfrastructureType.Ground : 
                            isLocked ? InfrastructureType.Invalid : InfrastructureType.None;
                        infrastructureData[x, y] = new InfrastructureTileData(type, InfrastructureConnectionType.None);
                    }
                    // Every tile must exist before neighbours are linked after the loop, since
                    // each link points at another cell of the grid.
                    cityTiles[x][y] = new CityTile(x, y, infrastructureData[x, y]);
                }
            }

            //Generate Neighbours
            GenerateCityTileNeighbours(cityTiles, citySize);
        }

        /// <summary>
        /// The DEV symbol must be defined for calls to compile. Turns every tile that is neither
        /// None nor Invalid back to plain Ground with no neighbour connections, then applies the
        /// change.
        /// </summary>
        [System.Diagnostics.Conditional("DEV")]
        public static void ClearCity(CityTile[][] cityTiles, int citySize) {
            for (byte x = 0; x < citySize; x++) {
                for (byte y = 0; y < citySize; y++) {
                    if (cityTiles[x][y].InfrastructureCompositeType == InfrastructureCompositeType.None ||
                        cityTiles[x][y].InfrastructureCompositeType == InfrastructureCompositeType.Invalid) {
                        continue;
                    }

                    cityTiles[x][y].SetInfrastructureConnections(InfrastructureType.Ground);
                    cityTiles[x][y].DisconnectAllNeighbours();
                    cityTiles[x][y].ApplyInfrastructureChanges();
                }
            }
        }

        /// <summary>
        /// Unlike GenerateCity, this needs every tile and every infrastructure entry to exist
        /// already, and it only changes tiles whose data is invalid.
        /// </summary>
        public static void UpdateCity(CityTile[][] cityTiles, InfrastructureData infrastructureData, int citySize) {
            var worldBitmap = Resources.Load<Texture2D>(ResourceReference.LoadedData.WorldMapPath);
            var lockedAreas = GetLockedAreas(citySize);
            
            if (!IsBitmapValid(worldBitmap, citySize)) {
                return;
            }

            for (byte x = 0; x < citySize; x++) {
                for (byte y = 0; y < citySize; y++) {
                    var isGround = worldBitmap.GetPixel(x, y) == Color.white;
                    var isLocked = IsAreaLockedAtPosition(x, y, lockedAreas, citySize);
                    if (infrastructureData[x, y].IsInvalid()) {
                        var type = isGround ? InfrastructureType.Ground : 
                            isLocked ? InfrastructureType.Invalid : InfrastructureType.None;
                        cityTiles[x][y].SetInfrastructureConnections(type);
                    }
                }
            }
        }

        private static void SetInfrastructureConnection(CityTile cityTile) {
            var connectedNeighbours = cityTile.GetNeighbours();

            foreach (var neighbour in connectedNeighbours) {
                if (neighbour == null) {
                    continue;
                }

                if (neighbour.InfrastructureCompositeType == InfrastructureCompositeType.Invalid) {
                    cityTile.SetInfrastructureConnection(
                        cityTile.GetDirectionOfNeighbourTile(neighbour), InfrastructureType.Invalid);
                }

                if (neighbour.InfrastructureCompositeType == InfrastructureCompositeType.None) {
                    cityTile.SetInfrastructureConnection(
                        cityTile.GetDirectionOfNeighbourTile(neighbour), InfrastructureType.None);
                }
            }
        }
        
        /// <summary>
        /// Used both for the world bitmap and for each map-section texture; every failure logs an
        /// error and returns false.
        /// </summary>
        private static bool IsBitmapValid(Texture2D bitmap, int citySize) {
            if (bitmap == null) {
                DebugTools.LogError("Could not load {0}", "bitmap");
                return false;
            }

            if (bitmap.width != bitmap.height) {
                DebugTools.LogError("Please make sure Level Bitmap is a square texture");
                return false;
            }

            if (bitmap.width != citySize) {
                DebugTools.LogError("Level bitmap is not equal to WorldSize!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// North is y+1, east x+1, south y-1 and west x-1; a direction off the grid edge maps to
        /// null. With citySize 4, tile (3,0) gets north (3,1), west (2,0) and null east and south.
        /// </summary>
        private static void GenerateCityTileNeighbours(CityTile[][] cityTiles, int citySize) {
            var maxIndex = citySize - 1;

            for (byte x = 0; x < citySize; x++) {
                for (byte y = 0; y < citySize; y++) {
                    var neighbours = new Dictionary<DirectionType, CityTile>();

                    //North
                    neighbours[DirectionType.North] = y < maxIndex ? cityTiles[x][y + 1] : null;

                    //East
                    neighbours[DirectionType.East] = x < maxIndex ? cityTiles[x + 1][y] : null;

                    //South
                    neighbours[DirectionType.South] = y > 0 ? cityTiles[x][y - 1] : null;

                    //West
                    neighbours[DirectionType.West] = x > 0 ? cityTiles[x - 1][y] : null;

                    cityTiles[x][y].SetNeighbours(neighbours);
                }
            }
        }
        
        /// <summary>
        /// Walks every map-section enum value and skips sections that have no data or whose content
        /// is available, so only unavailable sections lock tiles.
        /// </summary>
        private static List<Texture2D> GetLockedAreas(int citySize) {
            MapSectionsData mapSectionsData = null;
            var lockedAreasTextures = new List<Texture2D>();
            foreach (int mapSectionId in Enum.GetValues(typeof(GeneratedEnums.MapSectionsEnum))) {
                //Load all map_section textures
                mapSectionsData = BaseSingleton<GameDatabase>.Instance.GetMapSectionByMapSectionEnum((GeneratedEnums.MapSectionsEnum) mapSectionId);
                if (mapSectionsData == null) continue;
                if (BaseSingleton<ContentAvailabilityManager>.Instance.IsContentAvailable(mapSectionsData)) continue;
                var mapSectionTexture = ResourceReference.LoadedData.GetMapSectionTextureByMapSectionId((GeneratedEnums.MapSectionsEnum) mapSectionId);
                var loadedMapSectionTexture = Resources.Load<Texture2D>(mapSectionTexture);
                if (!IsBitmapValid(loadedMapSectionTexture, citySize)) {
                    continue;
                }
                if(loadedMapSectionTexture != null) lockedAreasTextures.Add(loadedMapSectionTexture);
            }
            return lockedAreasTextures;
        }

        /// <summary>
        /// True when any locked texture has an exact red pixel at the position; each texture is
        /// checked against citySize again on every call.
        /// </summary>
        private static bool IsAreaLockedAtPosition(int i, int j, List<Texture2D> lockedAreas, int citySize) {
            foreach (var mapSection in lockedAreas) {
                if (!IsBitmapValid(mapSection, citySize)) {
                    continue;
                }
                if (mapSection.GetPixel(i, j) == Color.red) {
                    return true;
                }
            }

            return false;
        }
    }
}
