/*
 * Builds a selection highlight for one sector: upright panels around its outer boundary, plus
 * tints on its buildings and tiles. SetSector runs the pipeline: CollectEdges records tile sides
 * facing a neighbour outside the sector, grouped by the fixed world coordinate of their line;
 * ConsolidateEdges merges overlapping segments on each line; PlacePanelsOnEdges acquires one
 * pooled panel per remaining segment. Edges, panels and the tile set persist between calls, so
 * ClearHighlight must run before a rebuild, as UpdateHighlight and the pool's deallocate hook do.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.Debugging;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.Highlight
{
	public class SectorHighlight : UPool.IPoolable
	{
		private const int SIZE_WARNING_THRESHOLD = 100;
		private const int MIN_HIGHLIGHT_HEIGHT = 10;
		private const int MIN_SECTOR_PANEL_COUNT = 4;
		private const float TILE_TINT_AMOUNT = 0.3f;
		private UPool.AbstractPool owner;
		
		/// <summary>
		/// One segment of a boundary line, as a range along the axis that varies; it is a value
		/// type, so changes made through Join must be written back into the list.
		/// </summary>
		private struct EdgeMinMax
		{
			public int min;
			public int max;

			public EdgeMinMax(int min, int max)
			{
				this.min = min;
				this.max = max;
			}
			
			public int Center => (min + max) / 2;
			public int Length => max - min;
			
			public void Join(EdgeMinMax other)
			{
				min = Mathf.Min(min, other.min);
				max = Mathf.Max(max, other.max);
			}

			public bool Equals(EdgeMinMax other)
			{
				return min == other.min && max == other.max;
			}
		}

		private enum EdgeConstant {X, Z}

		/// <summary>
		/// Keyed by the fixed world coordinate of a boundary line: zConstantEdges holds north and
		/// south sides (ranges in X), xConstantEdges holds east and west sides (ranges in Z).
		/// </summary>
		private readonly Dictionary<int, List<EdgeMinMax>> zConstantEdges;
		private readonly Dictionary<int, List<EdgeMinMax>> xConstantEdges;

		private readonly List<HighlightPanel> panels;
		
		private Sector sector;
		private HashSet<CityTile> sectorTiles;
		
		public SectorHighlight()
		{
			zConstantEdges = new Dictionary<int, List<EdgeMinMax>>();
			xConstantEdges = new Dictionary<int, List<EdgeMinMax>>();
			panels = new List<HighlightPanel>(MIN_SECTOR_PANEL_COUNT);
		}

		public void SetSector(Sector sector)
		{
			this.sector = sector;
			sectorTiles = sector.GetTilesForSector();
			
			CollectEdges();
			ConsolidateEdges();
			ConstructHighlightOutline((int)sector.PanelCenterPoint.y);
			
			TintBuildings();
			TintTiles(sector.GetSelectionColor());
		}

		public void SetColor(Color color)
		{
			if (sector == null)
			{
				DebugTools.LogError("[SectorHighlight] - Secor must be set before color.");
			}
			
			foreach (var panel in panels)
			{
				panel.SetTint(color);
			}
			
			TintBuildings(color);
			TintTiles(color);
		}

		public void UpdateHighlight()
		{
			ClearHighlight();
			SetSector(sector);
		}

		public void Recycle()
		{
			owner.Recycle(this);
		}

		private void CollectEdges()
		{
			foreach (var tile in sectorTiles)
			{
				var worldPos = CityUtils.GetWorldTileEdges(tile.CityIndex);

				// A tile adds one segment for each side whose neighbour exists and lies outside
				// the sector; a side with no neighbour adds nothing.
				if (DetectEdge(sectorTiles, tile, DirectionType.North))
				{
					AddEdge(zConstantEdges, worldPos.maxZ, new EdgeMinMax(worldPos.minX, worldPos.maxX));
				}
				
				if (DetectEdge(sectorTiles, tile, DirectionType.South))
				{
					AddEdge(zConstantEdges, worldPos.minZ, new EdgeMinMax(worldPos.minX, worldPos.maxX));
				}
				
				if (DetectEdge(sectorTiles, tile, DirectionType.East))
				{
					AddEdge(xConstantEdges, worldPos.maxX, new EdgeMinMax(worldPos.minZ, worldPos.maxZ));
				}
				
				if (DetectEdge(sectorTiles, tile, DirectionType.West))
				{
					AddEdge(xConstantEdges, worldPos.minX, new EdgeMinMax(worldPos.minZ, worldPos.maxZ));
				}
			}
		}

		private bool DetectEdge(HashSet<CityTile> sectorTiles, CityTile activeTile, DirectionType direction)
		{
			var neighbour = activeTile.GetNeighbour(direction);
			return neighbour != null && !sectorTiles.Contains(neighbour);
		}

		private void AddEdge(Dictionary<int, List<EdgeMinMax>> edgeCollection, int edgeConstant, EdgeMinMax minMax)
		{
			if (!edgeCollection.ContainsKey(edgeConstant))
			{
				edgeCollection.Add(edgeConstant, new List<EdgeMinMax>());
			}

			edgeCollection[edgeConstant].Add(minMax);
		}

		private void ConsolidateEdges()
		{
			ConsolidateEdgesInCollection(zConstantEdges);
			ConsolidateEdgesInCollection(xConstantEdges);
		}

		/// <summary>
		/// Each entry at index a is compared only with the entries above it, and on the first
		/// overlap it is folded into that higher entry and removed. Walking a downward means a
		/// removal never shifts an entry still to be visited.
		/// </summary>
		private void ConsolidateEdgesInCollection(Dictionary<int, List<EdgeMinMax>> edgeCollection)
		{
			foreach (var kvp in edgeCollection)
			{
				for (int a = kvp.Value.Count - 1; a >= 0; a--)
				{
					EdgeMinMax first = kvp.Value[a];
					for (int b = kvp.Value.Count - 1; b >= 0; b--)
					{
						EdgeMinMax second = kvp.Value[b];

						if (a == b)
						{
							break;
						}

						if (CheckForOverlap(first, second))
						{
							// Join changes only the local copy, so the merged range is stored back
							// before the absorbed entry is removed.
							second.Join(first);
							kvp.Value[b] = second;
							kvp.Value.RemoveAt(a);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Ranges that only touch count as overlapping: 0..10 and 10..20 share the point 10, so
		/// adjacent tile sides on one line merge into 0..20.
		/// </summary>
		private bool CheckForOverlap(EdgeMinMax edge1, EdgeMinMax edge2)
		{
			return !(edge2.max < edge1.min || edge1.max < edge2.min);
		}

		private void ConstructHighlightOutline(int sectorHeight)
		{
			PlacePanelsOnEdges(zConstantEdges, EdgeConstant.Z, sectorHeight);
			PlacePanelsOnEdges(xConstantEdges, EdgeConstant.X, sectorHeight);
		}

		private void PlacePanelsOnEdges(Dictionary<int, List<EdgeMinMax>> edgeCollection, EdgeConstant edgeConstant, int sectorHeight)
		{
			foreach (var kvp in edgeCollection)
			{
				for(int i = kvp.Value.Count - 1; i >= 0; i--)
				{
					var edge = kvp.Value[i];
					
					HighlightPanel panel = HighlightPanelPool.Acquire();
					// Panels are never shorter than MIN_HIGHLIGHT_HEIGHT, whatever the sector's
					// panel centre height.
					sectorHeight = Mathf.Max(sectorHeight, MIN_HIGHLIGHT_HEIGHT);
					panel.transform.localScale = new Vector3(edge.Length, sectorHeight, 1);
					// Width spans the segment and Y is half the height. Z-constant edges keep
					// identity rotation, while X-constant edges turn 90 degrees about Y so the
					// width lies along Z. Example: a Z edge at z = 20 over x 0..30 with height 10
					// gets scale (30, 10, 1) at (15, 5, 20).
					panel.transform.SetPositionAndRotation(new Vector3(edgeConstant == EdgeConstant.X ? kvp.Key : edge.Center, panel.transform.localScale.y / 2, edgeConstant == EdgeConstant.Z ? kvp.Key : edge.Center), edgeConstant == EdgeConstant.Z ? Quaternion.identity : Quaternion.Euler(0, 90, 0));
					panel.SetTint(sector.GetSelectionColor());
					panels.Add(panel);
				}
			}
		}

		private void TintBuildings()
		{
			foreach (RCITBuilding building in sector.Buildings)
			{
				building.ShowDefaultTint();
			}
		}
		
		private void TintBuildings(Color color)
		{
			foreach (RCITBuilding building in sector.Buildings)
			{
				building.SetTint(color);
			}
		}

		private void TintTiles(Color color)
		{
			foreach (CityTile tile in sectorTiles)
			{
				tile.TintTile(color, TILE_TINT_AMOUNT);
			}
		}

		/// <summary>
		/// Undoes what SetSector applied and empties the edge collections, which AddEdge only
		/// appends to, so a rebuild starts from nothing.
		/// </summary>
		private void ClearHighlight()
		{
			foreach (RCITBuilding building in sector.Buildings)
			{
				building.ClearTint();
			}

			foreach (var panel in panels)
			{
				panel.Recycle();
			}
			panels.Clear();

			foreach (CityTile tile in sectorTiles)
			{
				tile.TintTile(Color.white, 0);
			}
			sectorTiles = null;
			
			zConstantEdges.Clear();
			xConstantEdges.Clear();
		}

		void UPool.IPoolable.Init(UPool.AbstractPool owner)
		{
			this.owner = owner;
		}

		void UPool.IPoolable.OnAllocate()
		{
		}

		/// <summary>
		/// Clearing reads sector and sectorTiles, so the sector is dropped only afterwards.
		/// </summary>
		void UPool.IPoolable.OnDeallocate()
		{
			ClearHighlight();
			sector = null;
		}

		void UPool.IPoolable.Destroy()
		{
		}
	}
}
