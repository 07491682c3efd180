/*
 * Owns the square grid of CityTile objects, its save component and a per-type count of
 * infrastructure tiles. The grid is allocated empty in the constructor and filled by
 * WorldGenerator inside GenerateAndInitializeCityTileCollection, which also initializes the
 * renderer and builds the counts; most other members assume that call has run. After that, counts
 * change only through ModifyInfrastructureCount or the DEV-only ClearInfrastructures, and
 * unlocking a map block regenerates tiles. Queries return the tiles in a footprint widened by a
 * range, or the ring of tiles bordering a footprint.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.MapSections;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Types;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra {
	public class CityTileCollection : ISerializedModule<BaseSaveComponent>, IEventObserver {
		public InfrastructureData InfrastructureData => (saveComponent.SaveData as CityTileCollectionSaveData).InfrastructureData;

		private CityTile[][] cityTiles;

		/// <summary>
		/// Filled by CountTileInfrastructure during generation; reading a type that was never added
		/// as a key throws KeyNotFoundException.
		/// </summary>
		private Dictionary<InfrastructureCompositeType, int> infrastructureCounts = new Dictionary<InfrastructureCompositeType, int>();

		/// <summary>
		/// Out-of-range indices yield null instead of throwing.
		/// </summary>
		public CityTile this[int i, int j] => i < 0 || j < 0 || i >= CollectionSize || j >= CollectionSize ? null : cityTiles[i][j];
		public int CollectionSize => cityTiles.Length;
		/// <summary>
		/// Adds the Road and Rail counts, so it throws until generation has filled the dictionary.
		/// </summary>
		public int InfrastructureOccupiedTileCount => infrastructureCounts[InfrastructureCompositeType.Road] +
													  infrastructureCounts[InfrastructureCompositeType.Rail];

		private CityTileCollectionSaveComponent saveComponent;

		BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent => saveComponent;

		public CityTileCollection(int citySize) {
			saveComponent = new CityTileCollectionSaveComponent();
			cityTiles = new CityTile[citySize][];
			for(int i = 0; i < cityTiles.Length; i++) {
				cityTiles[i] = new CityTile[citySize];
			}
			// Registered for the collection's whole lifetime; Dispose unregisters it.
			EventRelay.Register(this, typeof(ContentUnlockEvent));
		}

		public void Dispose() {
			cityTiles = null;
			EventRelay.Unregister(this, typeof(ContentUnlockEvent));
			saveComponent.Dispose();
		}

		public void GenerateAndInitializeCityTileCollection() {
			// The renderer is initialized first because tile construction and
			// UpdateAllTilesVisuals both call into it.
			TileRendererManager.Initialize(this);
			WorldGenerator.Initialize();
			GenerateCityTileCollection();
		}

		/// <summary>
		/// Calls are removed at compile time unless the DEV symbol is defined. The loop zeroes
		/// every composite value from Road up to 255, adding keys for values that had none. Tile
		/// data itself is not changed here.
		/// </summary>
		[System.Diagnostics.Conditional("DEV")]
		public void ClearInfrastructures() {
			UpdateAllTilesVisuals();
			for(InfrastructureCompositeType compositeType = InfrastructureCompositeType.Road; (int) compositeType < 256; compositeType++) {
				infrastructureCounts[compositeType] = 0;
			}
		}

		private void GenerateCityTileCollection() {
			WorldGenerator.GenerateCity(cityTiles, InfrastructureData, CollectionSize);
			UpdateAllTilesVisuals();
			infrastructureCounts = CountTileInfrastructure(
				InfrastructureCompositeType.Road, InfrastructureCompositeType.Road2Lane, InfrastructureCompositeType.Road4Lane,
				InfrastructureCompositeType.Road6Lane, InfrastructureCompositeType.RoadBus, InfrastructureCompositeType.RoadTram,
				InfrastructureCompositeType.Rail);
		}

		public void UpdateCityTileCollection() {
			// Regenerates tiles from the current InfrastructureData but leaves
			// infrastructureCounts untouched.
			WorldGenerator.UpdateCity(cityTiles, InfrastructureData, CollectionSize);
			UpdateAllTilesVisuals();
		}

		public bool IsValidTile(Point position) {
			// Indexes the arrays directly, so the position must already have passed
			// IsWithinCollection.
			return cityTiles[position.x][position.y].IsValid;
		}

		public bool IsWithinCollection(Point position) {
			return position.x >= 0 && position.x < CollectionSize && position.y >= 0 && position.y < CollectionSize;
		}

		public List<CityTile> GetCityTiles(Point position, Point size, int range) {
			var collection = new List<CityTile>();

			// Only position itself is bounds-checked; tiles of the widened area that fall off the
			// grid are skipped one at a time.
			if(!IsWithinCollection(position)) {
				return collection;
			}

			var startX = position.x - range;
			var startY = position.y - range;
			// Doubling range widens the area by range on both sides. Position (5,5), size (2,2)
			// and range 1 give start (4,4) and limits 4, so x and y run 4 through 7, for 16 tiles.
			range <<= 1;
			var limitX = size.x + range;
			var limitY = size.y + range;

			for(var dx = 0; dx < limitX; dx++) {
				for(var dy = 0; dy < limitY; dy++) {
					if(startX + dx < 0 || startX + dx >= CollectionSize ||
							startY + dy < 0 || startY + dy >= CollectionSize) {
						continue;
					}

					collection.Add(this[startX + dx, startY + dy]);
				}
			}

			return collection;
		}

		/// <summary>
		/// Collects the tiles bordering a footprint: the rows above and below, then the columns to
		/// the left and right. The four diagonal corners are added only when includeCorners is set.
		/// For position (3,3) and size (2,2) that gives 12 tiles with corners and 8 without.
		/// </summary>
		public List<CityTile> GetTileNeighbours(Point position, Point size, bool includeCorners = true) {
			List<CityTile> neighbours = new List<CityTile>();

			bool validX = position.x > 0;
			// These flags tell whether a row or column exists on each side of the footprint. Only
			// the above and below passes add corners.
			bool exceedsX = position.x + size.x < CollectionSize;
			bool validY = position.y > 0;
			bool exceedsY = position.y + size.y < CollectionSize;

			if(validY) {
				var coordinateY = position.y - 1;
				for(var dx = 0; dx < size.x; dx++) {
					if(position.x + dx > 0) {
						neighbours.Add(cityTiles[position.x + dx][coordinateY]);
					}
				}

				if(includeCorners) {
					if(validX) {
						neighbours.Add(cityTiles[position.x - 1][coordinateY]);
					}

					if(exceedsX) {
						neighbours.Add(cityTiles[position.x + size.x][coordinateY]);
					}
				}
			}

			if(exceedsY) {
				var coordinateY = position.y + size.y;
				for(var dx = 0; dx < size.x; dx++) {
					if(position.x + dx > 0) {
						neighbours.Add(cityTiles[position.x + dx][coordinateY]);
					}
				}

				if(includeCorners) {
					if(validX) {
						neighbours.Add(cityTiles[position.x - 1][coordinateY]);
					}

					if(exceedsX) {
						neighbours.Add(cityTiles[position.x + size.x][coordinateY]);
					}
				}
			}

			if(validX) {
				var coordinateX = position.x - 1;
				for(var dy = 0; dy < size.y; dy++) {
					if(position.y + dy > 0) {
						neighbours.Add(cityTiles[coordinateX][position.y + dy]);
					}
				}
			}

			if(exceedsX) {
				var coordinateX = position.x + size.x;
				for(var dy = 0; dy < size.y; dy++) {
					if(position.y + dy > 0) {
						neighbours.Add(cityTiles[coordinateX][position.y + dy]);
					}
				}
			}

			return neighbours;
		}

		public int GetInfrastructureCount(InfrastructureCompositeType compositeType) => infrastructureCounts[compositeType];
		/// <summary>
		/// Works only for types that already have a key.
		/// </summary>
		public void ModifyInfrastructureCount(InfrastructureCompositeType compositeType, int amount) => infrastructureCounts[compositeType] += amount;

		/// <summary>
		/// Each requested type starts at 0, and a tile adds one to every type it contains, so a
		/// single tile can count toward several types.
		/// </summary>
		private Dictionary<InfrastructureCompositeType, int> CountTileInfrastructure(params InfrastructureCompositeType[] compositeTypes) {
			Dictionary<InfrastructureCompositeType, int> counts = new Dictionary<InfrastructureCompositeType, int>();
			foreach(var compositeType in compositeTypes) {
				counts.Add(compositeType, 0);
			}

			foreach(var tileRow in cityTiles) {
				foreach(var tile in tileRow) {
					foreach(var compositeType in compositeTypes) {
						if(tile.HasInfrastructureType(compositeType)) {
							counts[compositeType]++;
						}
					}
				}
			}

			return counts;
		}

		private void UpdateAllTilesVisuals() {
			for(var i = 0; i < CollectionSize; i++) {
				for(var j = 0; j < CollectionSize; j++) {
					cityTiles[i][j].UpdateTilesVisuals();
				}
			}
		}

		public void HandleEvent(IComparable gameEvent, object data) {
			// Only MapBlockUnlocked with a MapSectionsData payload triggers a regeneration; other
			// content events are ignored.
			if(gameEvent is ContentUnlockEvent contentEvent) {
				switch(contentEvent) {
				case ContentUnlockEvent.MapBlockUnlocked: {
					if(data is MapSectionsData) {
						UpdateCityTileCollection();
					}
					break;
				}
				}
			}
		}
	}
}
