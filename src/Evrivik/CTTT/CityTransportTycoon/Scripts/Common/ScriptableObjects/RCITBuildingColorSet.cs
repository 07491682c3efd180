/*
 * Defines a serializable set of three surface colors and an asset that holds arrays of such sets
 * per building type. The asset is loaded from Resources and instantiated once, on first access to
 * LoadedData. GetSet then returns the array for a building type.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects
{
    [Serializable]
    public class RCITBuildingColorSet
    {
        /// <summary>
        /// FormerlySerializedAs lets data saved under roof1, roof2 and roof3 load into these
        /// fields.
        /// </summary>
        [SerializeField, FormerlySerializedAs("roof1")] Color surface1;
        [SerializeField, FormerlySerializedAs("roof2")] Color surface2;
        [SerializeField, FormerlySerializedAs("roof3")] Color surface3;

        public Color Surface1 => surface1;
        public Color Surface2 => surface2;
        public Color Surface3 => surface3;
    }

    /// <summary>
    /// Adds an entry to the editor's Create menu for making this asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Objects/RCIT Building Color Sets")]
    public class RCITBuildingColorSets : ScriptableObject
    {
        static RCITBuildingColorSets loadedData = null;
        
        [SerializeField] RCITBuildingColorSet[] residentialSets;
        [SerializeField] RCITBuildingColorSet[] commercialSets;
        [SerializeField] RCITBuildingColorSet[] industrialSets;
        [SerializeField] RCITBuildingColorSet[] tourismSets;

        public static RCITBuildingColorSets LoadedData
        {
            get
            {
                // Unity's null check also catches a destroyed copy, which triggers a fresh load.
                if(loadedData == null)
                    loadedData = Instantiate(Resources.Load<RCITBuildingColorSets>("ScriptableObjects/RCITBuildingColorSets"));
                
                return loadedData;
            }
        }
        
        public RCITBuildingColorSet[] ResidentialSets => residentialSets;

        public RCITBuildingColorSet[] CommercialSets => commercialSets;
        public RCITBuildingColorSet[] IndustrialSets => industrialSets;
        public RCITBuildingColorSet[] TourismSets => tourismSets;
        
        /// <summary>
        /// Returns the stored array, not a copy. Any type outside the four listed throws, unlike
        /// ColorCodes, which answers white.
        /// </summary>
        public RCITBuildingColorSet[] GetSet(GeneratedEnums.BuildingTypeEnum buildingType)
        {
            switch(buildingType)
            {
                case GeneratedEnums.BuildingTypeEnum.Residential:
                    return ResidentialSets;
                case GeneratedEnums.BuildingTypeEnum.Commercial:
                    return CommercialSets;
                case GeneratedEnums.BuildingTypeEnum.Industrial:
                    return IndustrialSets;
                case GeneratedEnums.BuildingTypeEnum.Touristic:
                    return TourismSets;
                default:
                    throw new Exception("Trying to get color set for unknown building type " + buildingType);
            }
        }
    }
}
