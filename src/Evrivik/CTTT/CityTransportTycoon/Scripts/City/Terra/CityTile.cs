/*
 * Represents one grid cell: its fixed index, its editable infrastructure data and a map of
 * adjacent tiles keyed by direction. Equality is by index. Every mutating setter writes to the
 * infrastructure data and then asks TileRendererManager to redraw the tile, so the renderer must
 * be ready before tiles are built, since the constructor already triggers a redraw. Connecting and
 * disconnecting edit both tiles, using the reversed direction on the neighbour. Edits are
 * committed with ApplyInfrastructureChanges or rolled back with RevertInfrastructureChanges, and
 * neighbour queries need SetNeighbours to have run first.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.Debugging;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra {
	public class CityTile : IEquatable<CityTile> {
		private InfrastructureTileData infrastructureData;
		private Dictionary<DirectionType, CityTile> neighbours;
		private readonly TileIndex cityIndex;

		#region Properties

		public override bool Equals(object obj) => obj != null && Equals((CityTile) obj);

		/// <summary>
		/// Two tiles are equal when their CityIndex values match, even if they are different
		/// objects.
		/// </summary>
		public bool Equals(CityTile other) => CityIndex == other.CityIndex;

		public TileIndex CityIndex => cityIndex;

		/// <summary>
		/// Water and Invalid tiles are invalid, while plain Ground still counts as valid.
		/// </summary>
		public bool IsValid => InfrastructureCompositeType != InfrastructureCompositeType.Water &&
							   InfrastructureCompositeType != InfrastructureCompositeType.Invalid;

		/// <summary>
		/// Ground is excluded too, so only tiles with some built connection report true.
		/// </summary>
		public bool HasInfrastructure => InfrastructureCompositeType != InfrastructureCompositeType.Water &&
										 InfrastructureCompositeType != InfrastructureCompositeType.Ground &&
										 InfrastructureCompositeType != InfrastructureCompositeType.Invalid;

		/// <summary>
		/// Derived from the per-direction connections on each access, not stored.
		/// </summary>
		public InfrastructureCompositeType InfrastructureCompositeType =>
			InfrastructureUtil.GetInfrastructureCompositeTypeFromConnections(infrastructureData.InfrastructureConnections);

		public InfrastructureConnectionType InfrastructureConnectionType =>
			infrastructureData.ConnectionType;

		public GroundType GroundType => infrastructureData.GroundType;

		#endregion

		#region Constructor

		/// <summary>
		/// Goes through SetInfrastructureData, so creating a tile immediately requests a visual
		/// update for it.
		/// </summary>
		public CityTile(byte xIndex, byte yIndex, InfrastructureTileData data) {
			cityIndex.x = xIndex;
			cityIndex.y = yIndex;
			SetInfrastructureData(data);
		}

		#endregion

		#region Neighbours

		/// <summary>
		/// Only the first call is accepted; later calls return false and keep the original map.
		/// Until it runs, the neighbour methods below dereference a null map.
		/// </summary>
		public bool SetNeighbours(Dictionary<DirectionType, CityTile> neighbours) {
			if(this.neighbours != null) {
				return false;
			}

			this.neighbours = neighbours;
			return true;
		}

		public CityTile GetNeighbour(DirectionType direction) {
			neighbours.TryGetValue(direction, out CityTile neighbour);
			return neighbour;
		}

		public List<CityTile> GetNeighbours() {
			List<CityTile> nonNullNeighbours = new List<CityTile>();
			// Edge tiles can hold null entries in the map. These are filtered out, so a border
			// tile returns fewer tiles than an inner one.
			foreach(var neighbour in neighbours.Values) {
				if(neighbour == null) {
					continue;
				}
				nonNullNeighbours.Add(neighbour);
			}
			return nonNullNeighbours;
		}

		/// <summary>
		/// Matches by CityIndex and returns DirectionType.None when the tile is not adjacent.
		/// </summary>
		public DirectionType GetDirectionOfNeighbourTile(CityTile possibleNeighbour) {
			foreach(KeyValuePair<DirectionType, CityTile> pair in neighbours) {
				if(pair.Value == null) {
					continue;
				}
				if(pair.Value.CityIndex == possibleNeighbour.CityIndex) {
					return pair.Key;
				}
			}
			return DirectionType.None;
		}

		/// <summary>
		/// Unlike GetDirectionOfNeighbourTile, this compares references, since CityTile does not
		/// overload ==.
		/// </summary>
		public bool IsNeighbourWith(CityTile cityTile) {
			if(cityTile == null) {
				return false;
			}
			foreach(KeyValuePair<DirectionType, CityTile> pair in neighbours) {
				if(pair.Value == cityTile) {
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Infrastructure

		public void SetInfrastructureConnections(InfrastructureType type) {
			infrastructureData.SetConnectionsToInfrastructureType(type);
			TileRendererManager.UpdateTileVisual(this);
		}

		public void SetInfrastructureConnectionType(InfrastructureConnectionType connectionType) {
			infrastructureData.SetInfrastructureConnectionType(connectionType);
			TileRendererManager.UpdateTileVisual(this);
		}

		public void SetInfrastructureConnection(DirectionType direction, InfrastructureType type) {
			infrastructureData.InfrastructureConnections[direction] = type;
			TileRendererManager.UpdateTileVisual(this);
		}

		public void UpdateTilesVisuals() {
			TileRendererManager.UpdateTileVisual(this);
		}

		public void SetGround(GroundType type) {
			infrastructureData.GroundType = type;
			UpdateTilesVisuals();
		}

		public void TintTile(Color color, float strength) {
			TileRendererManager.TintTile(this, color, strength);
		}

		public bool HasInfrastructureType(InfrastructureCompositeType compositeType) {
			return InfrastructureCompositeType.Contains(compositeType);
		}

		/// <summary>
		/// Commits pending edits without redrawing, because each edit already redrew the tile.
		/// Reverting does redraw, because the shown state changes back.
		/// </summary>
		public void ApplyInfrastructureChanges() {
			infrastructureData.ConfirmChanges();
		}

		public void RevertInfrastructureChanges() {
			infrastructureData.RevertChanges();
			UpdateTilesVisuals();
		}

		public InfrastructureType GetInfrastructureTypeInDirection(DirectionType direction) {
			return infrastructureData.InfrastructureConnections[direction];
		}

		#endregion

		#region Connections

		/// <summary>
		/// Requires both adjacency and that this tile's connection type allows travel toward the
		/// neighbour. The neighbour's own connection type is not consulted.
		/// </summary>
		public bool IsConnectedToNeighbour(CityTile neighbour) {
			return IsNeighbourWith(neighbour) && IsConnectedInDirection(GetDirectionOfNeighbourTile(neighbour));
		}

		public bool IsConnectedInDirection(DirectionType direction) {
			return InfrastructureConnectionType.CanTravelInDirection(direction);
		}

		/// <summary>
		/// Connects two infrastructures given they are neighbours and are valid (not water or invalid)
		/// </summary>
		/// <param name="neighbour"> The neighbouring CityTile to connect to </param>
		/// <param name="infrastructureType"> The type of connection between the tiles </param>
		public void ConnectWithNeighbour(CityTile neighbour, InfrastructureType infrastructureType) {
			// Only the neighbour's type is checked here. A neighbour that isn't adjacent gets no
			// connection, but both tiles are still redrawn.
			if(neighbour == null ||
			   neighbour.InfrastructureCompositeType == InfrastructureCompositeType.Water ||
			   neighbour.InfrastructureCompositeType == InfrastructureCompositeType.Invalid) {
				return;
			}
			DirectionType neighbourDirection = GetDirectionOfNeighbourTile(neighbour);
			if(neighbourDirection != DirectionType.None) {
				AddInfrastructureConnection(neighbourDirection, infrastructureType);
				// The neighbour stores the same type in the opposite direction, so East here
				// becomes West there.
				neighbour.AddInfrastructureConnection(neighbourDirection.Reverse(), infrastructureType);
			}

			UpdateTilesVisuals();
			neighbour.UpdateTilesVisuals();
		}

		/// <summary>
		/// Each DisconnectNeighbour redraws the neighbour it touches; this tile is redrawn once at
		/// the end.
		/// </summary>
		public void DisconnectAllNeighbours() {
			DisconnectNeighbour(DirectionType.North);
			DisconnectNeighbour(DirectionType.East);
			DisconnectNeighbour(DirectionType.South);
			DisconnectNeighbour(DirectionType.West);
			UpdateTilesVisuals();
		}

		/// <summary>
		/// Looks up the neighbour that lies in the direction from startIndex to endIndex. If there
		/// is none, it logs an error and returns null.
		/// </summary>
		public CityTile GetTileInDirectionOfIndexes(TileIndex startIndex, TileIndex endIndex) {
			DirectionType direction = TileIndex.FindDirection(startIndex, endIndex);

			CityTile brotherTile = GetNeighbour(direction);
			if(brotherTile == null) {
				DebugTools.LogError("Segment only has one tile; should be deleted");
				return null;
			}
			return brotherTile;
		}

		private void AddInfrastructureConnection(DirectionType direction, InfrastructureType type) {
			infrastructureData.InfrastructureConnections[direction] = type;
		}

		private void RemoveInfrastructureConnection(DirectionType direction) {
			// Ground and Invalid edges stay as they are; any other type is reset to Ground.
			if(infrastructureData.InfrastructureConnections[direction] == InfrastructureType.Ground ||
			   infrastructureData.InfrastructureConnections[direction] == InfrastructureType.Invalid) {
				return;
			}
			infrastructureData.InfrastructureConnections[direction] = InfrastructureType.Ground;
		}

		private void DisconnectNeighbour(DirectionType direction) {
			// Skipped when there is no neighbour that way or this tile's connection type forbids
			// travel in that direction; otherwise both sides lose the edge.
			if(direction == DirectionType.None || neighbours[direction] == null ||
			   !infrastructureData.ConnectionType.CanTravelInDirection(direction)) {
				return;
			}

			CityTile neighbour = neighbours[direction];
			RemoveInfrastructureConnection(direction);
			neighbour.RemoveInfrastructureConnection(direction.Reverse());

			neighbour.UpdateTilesVisuals();
		}

		private void SetInfrastructureData(InfrastructureTileData data) {
			infrastructureData = data;
			UpdateTilesVisuals();
		}

		#endregion
	}
}
