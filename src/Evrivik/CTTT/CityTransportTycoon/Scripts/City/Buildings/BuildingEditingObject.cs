/*
 * Keeps a footprint, meaning a position plus a width and length in tiles, for one city entity
 * while it is being placed, and tints the entity by whether that footprint may go there. Attach
 * takes the entity's size and centre and tints it at once. After that, callers move the footprint
 * with SetPosition and must call UpdateFootprint to refresh the tint, because SetPosition alone
 * does not. After Detach, IsValidPlacement returns false and UpdateFootprint does nothing.
 */
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings
{
    public class BuildingEditingObject
    {
        private CityEntity entity;
        private Vector3 footprintPosition;
        private int footprintWidth;
        private int footprintLength;

        public void Attach(CityEntity cityEntity)
        {
            entity = cityEntity;
            // The size is set first because the snapping in SetPosition and the grid position in
            // FootprintGridPos both depend on it.
            ResizeFootprint(entity.Width, entity.Length);
            SetPosition(entity.CenterWorldPos);
            UpdateFootprint();
        }

        public void Detach()
        {
            entity = null;
        }

        public void ResizeFootprint(int width, int length)
        {
            footprintWidth = width;
            footprintLength = length;
        }

        public void SetPosition(Vector3 position, bool snapToGrid = false)
        {
            // Snapping converts the position to a grid point and back to world space, so it always
            // lands on a spot that fits the footprint's size.
            footprintPosition = snapToGrid ? position.WorldToGrid(footprintWidth, footprintLength, true).GridToWorld(footprintWidth, footprintLength) : position;
        }

        public void UpdateFootprint()
        {
            if (entity != null)
            {
                // A valid spot shows the entity's own selection colour; an invalid one shows the
                // colour kept for deleting.
                entity.SetTint(IsValidPlacement() ? entity.GetSelectionColor() : ColorCodes.LoadedData.Delete);
            }
        }

        public bool IsValidPlacement()
        {
            if (entity == null)
            {
                return false;
            }

            // Checks each tile under the footprint, starting from its grid corner; a single
            // failing tile makes the whole placement invalid.
            Point gridPos = FootprintGridPos;
            for (int i = 0; i < footprintLength; i++)
            {
                for (int j = 0; j < footprintWidth; j++)
                {
                    CityTile tile = City.Instance.TileCollection[gridPos.x + j, gridPos.y + i];
                    // A null tile is treated as invalid, so a footprint hanging past the map edge
                    // is rejected.
                    if (tile == null || !tile.IsValid || tile.HasInfrastructure)
                    {
                        return false;
                    }

                    CityEntity occupant = City.Instance.EntityCollection.GetEntityOnTile(tile);
                    // The entity itself may already be on these tiles, for example when it is
                    // moved in place, so only another entity or a construction blocks it.
                    if ((occupant != null && occupant != entity) || City.Instance.EntityCollection.GetConstructionOnTile(tile) != null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private Point FootprintGridPos => footprintPosition.WorldToGrid(footprintWidth, footprintLength, true);
    }
}
