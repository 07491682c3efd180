/*
 * Shows a pooled, camera-facing icon above a sector that sums up which resources the sector
 * produces and consumes. Setup places the visual, picks one of its serialized icons from the
 * combined resource list, and turns on that icon's produce and consume markers. UpdateColour
 * stores a backdrop colour that is applied now and to any icon activated later. The pool calls
 * Init once with its owner, Recycle hands the object back, and OnDeallocate hides the chosen icon
 * so the object can be set up again.
 */
using System.Collections.Generic;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    [RequireComponent(typeof(Canvas))]
    public class TransportLineResourceVisual : MonoBehaviour, IPoolable
    {
        [Header("Resource Type Icons")]
        [SerializeField] private TransportLineResourceIcon BuildingMaterialObject;
        [SerializeField] private TransportLineResourceIcon ElectronicsObject;
        [SerializeField] private TransportLineResourceIcon ElectronicsAndBuildingMaterialObject;
        [SerializeField] private TransportLineResourceIcon FashionObject;
        [SerializeField] private TransportLineResourceIcon FoodObject;
        [SerializeField] private TransportLineResourceIcon FashionAndFoodObject;
        [SerializeField] private TransportLineResourceIcon WorkersObject;
        [SerializeField] private TransportLineResourceIcon ShoppersObject;
        [SerializeField] private TransportLineResourceIcon WorkersAndShoppersObject;
        [SerializeField] private TransportLineResourceIcon TouristObject;

        private TransportLineResourceIcon activeResourceImage;
        private Sector sector;
        private Color backDropColor;
        private Dictionary<ResourceTypeEnum, GameObject> iconToResourceMap;
        private UnityEngine.Camera cam;

        private AbstractPool owner;


        /// <summary>
        /// Caches the city camera that every billboard update uses.
        /// </summary>
        public void Awake()
        {
            cam = CityManager.CityCamera;
        }

        /// <summary>
        /// Turns the visual to face the cached camera every frame at the resource-visual scale.
        /// </summary>
        public void Update()
        {
            CameraUtils.RenderAsBillboard(gameObject, WorldConstants.RESOURCE_VISUAL_SCALE, cam);
        }

        /// <summary>
        /// The icon is picked from the produced and consumed resources together, checked in a fixed
        /// priority: building materials or electronics, then fashion or food, then shoppers,
        /// tourists and workers. Example: produced {Food} and consumed {Fashion} reaches the
        /// fashion branch and shows FashionAndFoodObject, while {Workers, Tourists} shows
        /// TouristObject, because tourists are checked before workers.
        /// </summary>
        public void Setup(List<ResourceTypeEnum> producedResources, List<ResourceTypeEnum> consumedResources,
            Vector3 sectorCenterPoint)
        {
            // Returns before moving or changing anything when either list is null or both are
            // empty.
            if (producedResources == null || consumedResources == null ||
                producedResources.Count + consumedResources.Count == 0)
                return;

            List<ResourceTypeEnum> totalResources = new();
            totalResources.AddRange(producedResources);
            totalResources.AddRange(consumedResources);

            transform.position = sectorCenterPoint;
            CameraUtils.RenderAsBillboard(gameObject, WorldConstants.SECTOR_INFOPANEL_SCALE, cam);

            if (totalResources.Contains(ResourceTypeEnum.BuildingMaterials))
            {
                if (totalResources.Contains(ResourceTypeEnum.Electronics))
                {
                    ActivateImage(ElectronicsAndBuildingMaterialObject);
                }
                else
                {
                    ActivateImage(BuildingMaterialObject);
                }
            }
            else if (totalResources.Contains(ResourceTypeEnum.Electronics))
            {
                if (totalResources.Contains(ResourceTypeEnum.BuildingMaterials))
                {
                    ActivateImage(ElectronicsAndBuildingMaterialObject);
                }
                else
                {
                    ActivateImage(ElectronicsObject);
                }
            }

            else if (totalResources.Contains(ResourceTypeEnum.Fashion))
            {
                if (totalResources.Contains(ResourceTypeEnum.Food))
                {
                    ActivateImage(FashionAndFoodObject);
                }
                else
                {
                    ActivateImage(FashionObject);
                }
            }

            else if (totalResources.Contains(ResourceTypeEnum.Food))
            {
                if (totalResources.Contains(ResourceTypeEnum.Fashion))
                {
                    ActivateImage(FashionAndFoodObject);
                }
                else
                {
                    ActivateImage(FoodObject);
                }
            }

            else if (totalResources.Contains(ResourceTypeEnum.Shoppers))
            {
                if (totalResources.Contains(ResourceTypeEnum.Workers))
                {
                    ActivateImage(WorkersAndShoppersObject);
                }
                else
                {
                    ActivateImage(ShoppersObject);
                }
            }
            else if (totalResources.Contains(ResourceTypeEnum.Tourists))
            {
                ActivateImage(TouristObject);
            }
            else if (totalResources.Contains(ResourceTypeEnum.Workers))
            {
                if (totalResources.Contains(ResourceTypeEnum.Shoppers))
                {
                    ActivateImage(WorkersAndShoppersObject);
                }
                else
                {
                    ActivateImage(WorkersObject);
                }
            }

            // The markers follow which of the two lists has entries, not which resource picked the
            // icon, so both can be shown at once.
            activeResourceImage.HideProvideConsumeIcons();
            if (producedResources.Count > 0)
            {
                activeResourceImage.ShowProduceIcon();
            }

            if (consumedResources.Count > 0)
            {
                activeResourceImage.ShowConsumeIcon();
            }
        }

        public void UpdateColour(Color color)
        {
            // A colour equal to the stored one is ignored, which avoids re-tinting every
            // background.
            if (backDropColor.Equals(color)) return;

            backDropColor = color;
            // With no icon yet, the colour is only stored; ActivateImage applies it later.
            if (activeResourceImage != null)
                activeResourceImage.SetBGColor(color);
        }

        /// <summary>
        /// Returns this object to the pool set in Init, so Init must have run first.
        /// </summary>
        public void Recycle()
        {
            owner.Recycle(this);
        }

        void IPoolable.Init(AbstractPool owner)
        {
            this.owner = owner;
        }

        void IPoolable.OnAllocate()
        {
        }

        /// <summary>
        /// Hides the chosen icon and clears references so the next Setup starts with no icon
        /// active. The stored backdrop colour is kept for the next use.
        /// </summary>
        void IPoolable.OnDeallocate()
        {
            if (activeResourceImage != null)
                activeResourceImage.gameObject.SetActive(false);
            activeResourceImage = null;
            sector = null;
        }

        void IPoolable.Destroy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Remembers the icon, turns it on and tints it with the current backdrop colour, so a
        /// colour set before Setup still shows.
        /// </summary>
        private void ActivateImage(TransportLineResourceIcon resourceImageToSetup)
        {
            activeResourceImage = resourceImageToSetup;
            activeResourceImage.gameObject.SetActive(true);
            resourceImageToSetup.SetBGColor(backDropColor);
        }
    }
}
