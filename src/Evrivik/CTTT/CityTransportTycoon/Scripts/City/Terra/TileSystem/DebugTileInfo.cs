/*
 * A pooled debug marker that tints a mesh by building category. SetStats stores the category and
 * recolors the marker, picking the matching color from the loaded color codes. The color is
 * applied through a MaterialPropertyBlock, so markers can differ without each having its own
 * material copy. The pool passes in its owner through Init, and Recycle relies on that owner
 * later.
 */
using static Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects.ColorCodes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UPool;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem
{
    public class DebugTileInfo : MonoBehaviour, IPoolable
    {
        [SerializeField]
        private MeshRenderer meshRenderer;

        private AbstractPool owner;

        private BuildingTypeEnum rcitType;

        private MaterialPropertyBlock matPropertyBlock;

        private void Awake()
        {
            // One block is created here and reused for every recolor, and it is applied at once so
            // the renderer starts from it.
            matPropertyBlock = new MaterialPropertyBlock();
            meshRenderer.SetPropertyBlock(matPropertyBlock);
        }

        /// <summary>
        /// Relies on Init having stored the owning pool.
        /// </summary>
        public void Recycle()
        {
            owner.Recycle(this);
        }

        public void SetStats(BuildingTypeEnum stats)
        {
            rcitType = stats;

            UpdateVisuals();
        }

        public void UpdateVisuals()
        {
            // Setting the color through the property block changes this renderer only and creates
            // no material instance, but the block must be applied again after each change, which
            // the next line does.
            matPropertyBlock.SetColor("_Color", GetTileRCITColor());
            meshRenderer.SetPropertyBlock(matPropertyBlock);
        }

        private Color GetTileRCITColor()
        {
            Color resultColor;
            switch (rcitType)
            {
                case BuildingTypeEnum.Residential:
                    {
                        resultColor = LoadedData.Residential;
                        break;
                    }
                case BuildingTypeEnum.Commercial:
                    {
                        resultColor = LoadedData.Commercial;
                        break;
                    }
                case BuildingTypeEnum.Industrial:
                    {
                        resultColor = LoadedData.Industrial;
                        break;
                    }
                case BuildingTypeEnum.Touristic:
                    {
                        resultColor = LoadedData.Touristic;
                        break;
                    }
                default:
                    {
                        // A category without a color code gets a half-transparent mid grey.
                        resultColor = new Color(.5f, .5f, .5f, 0.5f);
                        break;
                    }
            }

            return resultColor;
        }

        void IPoolable.Init(AbstractPool owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Allocation and release reset nothing, so a reused marker keeps its last color until
        /// SetStats is called again.
        /// </summary>
        void IPoolable.OnAllocate()
        {
        }

        void IPoolable.OnDeallocate()
        {
        }

        void IPoolable.Destroy()
        {
            Destroy(gameObject);
        }
    }
}
