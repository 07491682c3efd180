/*
 * Serves resource and arrow icon sprites from one asset that is loaded from Resources on first
 * use, instantiated and then cached in a static field. Every static accessor reads from that
 * cached copy.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects
{
    public class CityResourceIconReference : ScriptableObject
    {
        [SerializeField] Sprite produceArrowIcon;
        [SerializeField] Sprite consumeArrowIcon;
        
        /// <summary>
        /// GetBasicResourceIcon looks icons up by type here, and the first pair with a matching
        /// type wins.
        /// </summary>
        [SerializeField, Space(5)]
        List<ResourceIconPair> basicIcons;

        [SerializeField, Space(5)]
        Sprite electronicsBuildingIcon;

        [SerializeField]
        Sprite foodFashionIcon;

        [SerializeField]
        Sprite workerShopperIcon;

        static CityResourceIconReference loadedData = null;

        static CityResourceIconReference LoadedData
        {
            get
            {
                // Unity's null check also treats a destroyed copy as null, so in that case the
                // asset is reloaded and instantiated again.
                if(loadedData == null)
                {
                    CityResourceIconReference asset =
                        Resources.Load<CityResourceIconReference>(path:"ScriptableObjects/CityResourceIconReference");

                    loadedData = Instantiate(asset);
                }
                return loadedData;
            }
        }
        
        public static Sprite ProduceArrowIcon => LoadedData.produceArrowIcon;
        public static Sprite ConsumeArrowIcon => LoadedData.consumeArrowIcon;

        public static Sprite ElectronicsBuildingIcon => LoadedData.electronicsBuildingIcon;
        public static Sprite FoodFashionIcon => LoadedData.foodFashionIcon;
        public static Sprite WorkerShopperIcon => LoadedData.workerShopperIcon;

        /// <summary>
        /// List.Find returns a default pair when no entry matches, so a type that is not listed
        /// yields a null sprite.
        /// </summary>
        public static Sprite GetBasicResourceIcon(ResourceTypeEnum type) =>
            LoadedData.basicIcons.Find(icon => icon.type == type).icon;
            
        [Serializable]
        public struct ResourceIconPair
        {
            public ResourceTypeEnum type;
            public Sprite icon;
        }
    }
}
