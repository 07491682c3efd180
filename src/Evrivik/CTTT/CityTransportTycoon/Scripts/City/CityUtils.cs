using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;

using Evrivik.Core.Types;

using System;
using System.Text;

using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City
{
	/// <summary>
	/// A highly optimized and streamlined port of common utility methods used in this project.
	/// Mostly methods attempting to standardize accessors, loaders and utility functions that used to live in
	/// several isolated helpers, generators and access classes.
	/// </summary>
	public static class CityUtils
	{
		/// <summary>
		/// The default buffer size for the entity's name buffer.
		/// </summary>
		private const int INIT_NAME_LENGTH = 32;

		/// <summary>
		/// The parent object for all city entities.
		/// </summary>
		private static GameObject cityEntitiesContainer;

		/// <summary>
		/// GameObject used as a container for all city entities.
		/// </summary>
		private static GameObject CityEntitiesContainer
		{
			get
			{
				// Unity's null check is also true for a destroyed object, so a container lost on
				// scene unload is recreated on the next access.
				if (cityEntitiesContainer == null)
				{
					cityEntitiesContainer = new GameObject("CityEntitiesContainer");
				}

				return cityEntitiesContainer;
			}
		}

		/// <summary>
		/// The parent object for all city vehicles.
		/// </summary>
		private static GameObject vehicleContainer;

		/// <summary>
		/// GameObject used as a container for all city vehicles.
		/// </summary>
		private static GameObject VehicleContainer
		{
			get
			{
				// Recreated on demand in the same way as the entity container.
				if (vehicleContainer == null)
				{
					vehicleContainer = new GameObject("VehicleContainer");
				}

				return vehicleContainer;
			}
		}

		#region Entities

		/// <summary>
		/// Creates an instance of an entity prefab from its respective StaticData
		/// </summary>
		/// <param name="entityData">The entity data</param>
		/// <param name="position">The given position to instance the entity at</param>
		/// <returns>An instance of an entity prefab</returns>
		public static CityEntity CreateEntity(EntityData entityData, Point position)
		{
			EntitySaveData saveData = Data.SaveData.World.Entities.EntitySaveData.Create(
				entityData.SaveDataType,
				entityData.uid);

			// The name is taken from the current count before this entity is created, so it
			// numbers the new entity one past the existing ones.
			saveData.NumberedName = GetEntityName(entityData);
			saveData.GridPos = position;

			return CreateEntity(saveData);
		}

		/// <summary>
		/// Gets the generated name of an entity.
		/// </summary>
		/// <param name="entityData">The entity.</param>
		/// <returns>The name of the entity.</returns>
		public static string GetEntityName(EntityData entityData)
		{
			StringBuilder builder = new StringBuilder(INIT_NAME_LENGTH);

			// Numbering starts at 1. With two entities of this uid already counted, the result is
			// "<card name> 3".
			int count = 1;
			if (entityData != null)
			{
				count += CityManager.CityStats.GetEntityCountById(entityData.uid);
			}

			builder.Length = 0;
			builder.AppendFormat("{0} {1}", entityData.CardData.Name, count);

			return builder.ToString();
		}

		/// <summary>
		/// Creates an instance of an entity prefab from a given save data file.
		/// This method is used when loading a game and attempts to recreate an entity's state.
		/// </summary>
		/// <typeparam name="T">The type of city entity the method should return.</typeparam>
		/// <param name="saveData">The save data file to load our saved entity data from.</param>
		/// <returns>An instance of an entity prefab in the scene with it's saved state.</returns>
		public static T CreateLoadedEntity<T>(EntitySaveData saveData) where T : CityEntity
		{
			string assetPath = saveData.GetAssetPath();

			T entity = Resources.Load<T>(assetPath);
			// Instantiate returns a clone. The loaded prefab itself is never changed.
			T gameObject = UnityEngine.Object.Instantiate<T>(entity);

			// Setting the save data before performing setup allows us to use save
			// data to initialize the entity.
			gameObject.SetSaveData(saveData);
			gameObject.SetupEntity();

			// Parenting happens after setup, so setup runs on an unparented instance.
			gameObject.transform.SetParent(CityEntitiesContainer.transform);
			gameObject.SetCityTileCollectionPosition(gameObject.GridPos, false);
			// Position and rotation are restored from the save data after setup, overriding
			// whatever the prefab carried.
			gameObject.RotateTo(gameObject.SaveData.Rotation);

			return gameObject;
		}

		/// <summary>
		/// Gets an existing entity at a given grid position.  If no entity exists at the given position,
		/// the method will return null.
		/// </summary>
		/// <param name="gridPos">The position of the entity</param>
		/// <returns>The entity at the given position</returns>
		public static CityEntity GetEntityAtPos(Point gridPos)
		{
			CityTile cityTile = City.Instance.TileCollection[gridPos.x, gridPos.y];

			return City.Instance.EntityCollection.GetEntityOnTile(cityTile);
		}
		#endregion Entities

		#region Vehicles
		/// <summary>
		/// Creates an instance of a vehicle prefab from its respective StaticData
		/// </summary>
		/// <param name="vehicleData">The vehicle data</param>
		/// <param name="position">The vehicle position</param>
		/// <returns>An instance of a vehicle prefab</returns>
		public static T CreateVehicle<T>(CityVehicleData vehicleData, Vector3 position) where T : CityVehicle
		{
			string assetPath = vehicleData.GetAssetPath();

			GameObject vehiclePrefab = Resources.Load<GameObject>(assetPath);
			// The prefab at the asset path must carry a T component. Otherwise GetComponent
			// returns null and the next line throws.
			CityVehicle vehicleInstance = (CityVehicle)UnityEngine.Object.Instantiate(vehiclePrefab).GetComponent<T>();
			vehicleInstance.Data = vehicleData;
			// The world position is set after parenting. transform.position is in world space, so
			// it stays exact under any parent offset.
			vehicleInstance.transform.SetParent(VehicleContainer.transform);
			vehicleInstance.transform.position = position;

			return (T)vehicleInstance;
		}
		#endregion Vehicles

		#region Game build Tile grid transforms
		/// <summary>
		/// Converts a given grid index to the proper world coordinates
		/// </summary>
		/// <param name="gridPoint">The grid coordinates</param>
		/// <param name="width">The width of the entity</param>
		/// <param name="length">The length of the entity</param>
		/// <param name="height">The height of the entity</param>
		/// <returns>The world coordinates that the given index converts to</returns>
		public static Vector3 GridToWorld(Point gridPoint, int width = 1, int length = 1, float height = 0f)
		{
			// Each tile is 10 world units and grid index CitySize / 2 sits at the origin. Adding 5
			// per tile of footprint places the result at the footprint's centre. With CitySize
			// 100, grid (50, 50) of width 1 gives (5, h, 5), and width 2 gives (10, h, 10).
			return new Vector3(
				((gridPoint.x - CityManager.CitySettings.CitySize / 2) * 10) + (5 * width),
				height,
				((gridPoint.y - CityManager.CitySettings.CitySize / 2) * 10) + (5 * length));
		}

		/// <summary>
		/// Converts a given tile index to the proper world coordinates
		/// </summary>
		/// <param name="index">The tile index</param>
		/// <param name="width">The width of the entity</param>
		/// <param name="length">The length of the entity</param>
		/// <param name="height">The height of the entity</param>
		/// <returns>The world coordinates that the given index converts to</returns>
		public static Vector3 IndexToWorld(TileIndex index, int width = 1, int length = 1, float height = 0f)
		{
			return GridToWorld((Point)index, width, length, height);
		}

		/// <summary>
		/// Gets the world edges of a given tile index.
		/// </summary>
		/// <param name="index">The tile index to calculate from</param>
		/// <returns>The world tile edges</returns>
		public static TileBounds GetWorldTileEdges(TileIndex index)
		{
			TileBounds bounds;

			// Uses the default 1x1 footprint, so the bounds are one 10-unit tile around its
			// centre. For example, a centre at (5, 5) gives bounds 0..10 on X and Z.
			Vector3 position = IndexToWorld(index);

			bounds.minX = Mathf.RoundToInt(position.x) - 5;
			bounds.minZ = Mathf.RoundToInt(position.z) - 5;
			bounds.maxX = Mathf.RoundToInt(position.x) + 5;
			bounds.maxZ = Mathf.RoundToInt(position.z) + 5;

			return bounds;
		}

		/// <summary>
		/// Converts world position to grid point
		/// </summary>
		/// <param name="position">The world position</param>
		/// <param name="width">The width of the entity</param>
		/// <param name="length">The length of the entity</param>
		/// <param name="isRounded">Indicates whether we round or truncate the value</param>
		/// <returns>The point at the grid position</returns>
		public static Point WorldToGrid(Vector3 position, int width = 1, int length = 1, bool isRounded = false)
		{
			Vector2 pos;

			// This is the inverse of GridToWorld: remove the half-footprint offset, then divide by
			// the tile size.
			pos.x = (position.x - (5 * width)) / 10f;
			pos.y = (position.z - (5 * length)) / 10f;

			Point gridPoint;

			// The two modes can differ inside a single tile. With CitySize 100 and width 1, world
			// x 3 gives pos.x -0.2, which rounds to grid 50 but floors to 49. Only the rounded
			// mode maps every point between 0 and 10 to tile 50.
			if (isRounded == true)
			{
				gridPoint.x = Mathf.RoundToInt(pos.x) + CityManager.CitySettings.CitySize / 2;
				gridPoint.y = Mathf.RoundToInt(pos.y) + CityManager.CitySettings.CitySize / 2;
			}
			else
			{
				gridPoint.x = Mathf.FloorToInt(pos.x) + CityManager.CitySettings.CitySize / 2;
				gridPoint.y = Mathf.FloorToInt(pos.y) + CityManager.CitySettings.CitySize / 2;
			}

			return gridPoint;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Creates an instance of an entity prefab from a given save data file.
		/// This method is used when loading a game and attempts to recreate an entity's state.
		/// </summary>
		/// <param name="saveData">The save data file to load our saved entity data from.</param>
		/// <returns>An instance of an entity prefab in the scene with it's saved state.</returns>
		private static CityEntity CreateEntity(EntitySaveData saveData)
		{
			// Only these four save data types are handled. Any other type throws, so a new entity
			// kind needs its own branch here.
			if (saveData is RCITBuildingSaveData)
			{
				return CreateEntity<RCITBuilding>(saveData);
			}
			else if (saveData is DepotSaveData)
			{
				return CreateEntity<Depot>(saveData);
			}
			else if (saveData is ParkSaveData)
			{
				return CreateEntity<Park>(saveData);
			}
			else if (saveData is LandmarkSaveData)
			{
				return CreateEntity<Landmark>(saveData);
			}

			throw new System.ArgumentException("[CityUtils] - Provided save data is of an unrecognized type.");
		}

		/// <summary>
		/// Creates an instance of an entity prefab from a given save data file.
		/// This method is used when loading a game and attempts to recreate an entity's state.
		/// </summary>
		/// <typeparam name="T">The type of city entity the method should return.</typeparam>
		/// <param name="saveData">The save data file to load our saved entity data from.</param>
		/// <returns>An instance of an entity prefab in the scene with it's saved state.</returns>
		private static T CreateEntity<T>(EntitySaveData saveData) where T : CityEntity
		{
			// Thin generic wrapper so the type dispatch above can reuse the loading path.
			return CreateLoadedEntity<T>(saveData);
		}

		#endregion Private Methods
	}
}
