/*
 * A placed building or other entity on the city grid. SetSaveData must come first, since grid
 * position, rotation and static data come from it. SetupEntity then collects the renderers and a
 * collider. Footprint size swaps width and length at quarter turns, and the tile, neighbour and
 * position helpers use that rotated footprint. Tinting writes one shared property block to every
 * collected renderer, so selection, delete and clear states overwrite each other.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DG.Tweening;
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings
{
    public abstract class CityEntity : MonoBehaviour
    {
        private const string TINT_COLOR = "_TintColor";
        private const float MOVE_DURATION = 0.2f;

        protected EntityData staticData;
        protected EntitySaveData saveData;
        protected Collider entityCollider;
        protected List<Renderer> renderers = new List<Renderer>();
        protected MaterialPropertyBlock matPropertyBlock;
        protected Transform visualRoot;

        public EntityData StaticData => staticData;

        public EntitySaveData SaveData => saveData;

        public Collider EntityCollider => entityCollider;

        public Point GridPos => saveData.GridPos;

        public RotationAngle Rotation => saveData.Rotation;

        /// <summary>
        /// At 90 or 270 degrees the axes swap: a 2 wide, 3 long entity turned 90 degrees has Width
        /// 3 and Length 2.
        /// </summary>
        public int Width => IsQuarterTurned ? staticData.Length : staticData.Width;

        public int Length => IsQuarterTurned ? staticData.Width : staticData.Length;

        public int Size => Width * Length;

        public int TileCount => Width * Length;

        public Vector3 CenterWorldPos => CityUtils.GridToWorld(GridPos, Width, Length);

        public ReadOnlyCollection<CityTile> CityTiles
        {
            get
            {
                // Rows i run along Length on grid y and columns j along Width on grid x, starting
                // at GridPos. Null tiles are skipped, so the list can hold fewer than TileCount
                // tiles.
                var tiles = new List<CityTile>(TileCount);
                for (int i = 0; i < Length; i++)
                {
                    for (int j = 0; j < Width; j++)
                    {
                        CityTile tile = City.Instance.TileCollection[GridPos.x + j, GridPos.y + i];
                        if (tile != null)
                        {
                            tiles.Add(tile);
                        }
                    }
                }
                return tiles.AsReadOnly();
            }
        }

        private bool IsQuarterTurned => Rotation == RotationAngle.Rotated_90 || Rotation == RotationAngle.Rotated_270;

        protected virtual void Awake()
        {
            matPropertyBlock = new MaterialPropertyBlock();
        }

        public virtual void OnDestroy()
        {
            // Stops any move tween on this transform so it does not keep running on a destroyed
            // object.
            transform.DOKill();
        }

        public virtual void SetSaveData(EntitySaveData saveData)
        {
            this.saveData = saveData;
            staticData = saveData.GetStaticData();
        }

        public virtual void SetupEntity()
        {
            visualRoot = transform;
            // Renderers are collected only here, so a tint set before SetupEntity reaches no
            // renderer.
            renderers = GetComponentsInChildren<Renderer>().ToList();
            InitCollider();
        }

        protected virtual void InitCollider()
        {
            entityCollider = GetComponentInChildren<Collider>();
            if (entityCollider == null)
            {
                var box = gameObject.AddComponent<BoxCollider>();
                // The box uses the unrotated static sizes because it lives on the same transform
                // that RotateTo turns. One grid unit is 10 world units, and the centre at half
                // height puts the bottom at the pivot: Height 2 gives size y 20 and centre y 10.
                box.size = new Vector3(staticData.Width * 10, staticData.Height * 10, staticData.Length * 10);
                box.center = new Vector3(0, staticData.Height * 5, 0);
                entityCollider = box;
            }
        }

        public virtual void UpgradeEntity()
        {
            CardData nextLevel = GameDatabase.Instance.GetCardOfNextLevel(staticData.CardData);
            // Nothing changes when no next level has an entity or it is the same entity. Otherwise
            // both the saved id and the static data switch to the next level's entity.
            if (nextLevel.EntityData == null || nextLevel.EntityData == staticData)
            {
                return;
            }
            saveData.entityID = nextLevel.EntityData.uid;
            staticData = nextLevel.EntityData;
        }

        public virtual void SetCityTileCollectionPosition(Point gridPosition, bool tweenToNewPosition = false)
        {
            saveData.GridPos = gridPosition;
            Vector3 worldPosition = CityUtils.GridToWorld(gridPosition, Width, Length);
            // Killing earlier tweens first stops an older move from finishing after this one and
            // overwriting the position.
            transform.DOKill();
            if (tweenToNewPosition)
            {
                // Eases to the new local position over 0.2 seconds. Without tweening the entity
                // jumps there at once. The save data holds the new grid position in both cases.
                transform.DOLocalMove(worldPosition, MOVE_DURATION);
            }
            else
            {
                transform.localPosition = worldPosition;
            }
        }

        public void Rotate()
        {
            // Steps the rotation's integer value by one modulo 4, so 3 wraps to 0.
            RotateTo((RotationAngle)(((int)Rotation + 1) % 4));
        }

        public void RotateTo(RotationAngle rotation)
        {
            saveData.Rotation = rotation;
            // Only the save data and the transform's rotation change. The grid position and the
            // world position are left as they are.
            transform.localRotation = Quaternion.Euler(0f, GameUtils.GetEulerAngle(rotation), 0f);
        }

        public void SetGround(GroundType groundType)
        {
            foreach (CityTile tile in CityTiles)
            {
                tile.SetGround(groundType);
            }
        }

        public List<CityTile> GetNeighbours()
        {
            return City.Instance.TileCollection.GetTileNeighbours(GridPos, new Point(Width, Length), false);
        }

        public bool HasInfrastructureConnection(InfrastructureCompositeType compositeType)
        {
            // True when any non-null neighbouring tile carries the given infrastructure type.
            return GetNeighbours().Exists(tile => tile != null && tile.HasInfrastructureType(compositeType));
        }

        public abstract Color GetSelectionColor();

        public virtual void SetSelected(bool selected)
        {
            if (selected)
            {
                ShowDefaultTint();
            }
            else
            {
                ClearTint();
            }
        }

        public void SetDeleteState(bool isDeleting)
        {
            if (isDeleting)
            {
                SetTint(ColorCodes.LoadedData.Delete);
            }
            else
            {
                ClearTint();
            }
        }

        public void ShowDefaultTint()
        {
            SetTint(GetSelectionColor());
        }

        public void ClearTint()
        {
            SetTint(Color.clear);
        }

        public void SetTint(Color color)
        {
            // One shared block holds the tint, so the last call wins. Color.clear is how the tint
            // is removed.
            matPropertyBlock.SetColor(TINT_COLOR, color);
            ApplyMaterialBlock(matPropertyBlock);
        }

        protected void ApplyMaterialBlock(MaterialPropertyBlock block)
        {
            foreach (Renderer entityRenderer in renderers)
            {
                entityRenderer.SetPropertyBlock(block);
            }
        }
    }
}
