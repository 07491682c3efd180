/*
 * Holds editable colors for building types, special buildings, deletion and transport lines in an
 * asset loaded once from Resources. LoadedData instantiates and caches that copy on first access.
 * Instance members then hand out colors, with line code 255 yielding black.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects
{
    public class ColorCodes : ScriptableObject
    {
        const string WHITE_COLOR_ERROR_MESSAGE = "Should not set Line Color to be White; it is used for Multi-Line drawing";

        static ColorCodes loadedData;
        
        //Select colors
        [Header("Building Selection Colors"), Header("RCIT"), Space]
        [SerializeField] Color commercial;
        [SerializeField] Color industrial;
        [SerializeField] Color residential;
        [SerializeField] Color touristic;

        [Header("Special Buldings"), Space]
        [SerializeField] Color landmark;
        [SerializeField] Color park;

        [Header("Edit Actions"), Space]
        [SerializeField] Color delete;

        /// <summary>
        /// GetLineColor indexes this array directly, so valid codes run from 0 to
        /// GetLineColorsCount() - 1.
        /// </summary>
        [Header("Transport Line Colors")]
        [SerializeField] Color[] lineColors;

        void OnValidate()
        {
            for(int i = 0, count = lineColors.Length; i < count; i++)
            {
            }
        }

        public static ColorCodes LoadedData
        {
            get
            {
                if(loadedData == null)
                    loadedData = Instantiate(Resources.Load<ColorCodes>("ScriptableObjects/ColorCodes"));

                return loadedData;
            }
        }

        public int GetLineColorsCount()
        {
            // An unassigned array counts as zero colors instead of throwing.
            if(lineColors == null)
            {
                return 0;
            }
            else
            {
                return lineColors.Length;
            }
        }

        public Color GetLineColor(int colorCode)
        {
            Color color;

            // Code 255 returns black without touching the array. Any other code must be a valid
            // index; for example, code 2 needs at least 3 colors.
            if(colorCode != 255)
            {
                color = lineColors[colorCode];
            }
            else
            {
                color = Color.black;
            }

            return color;
        }

        public Color Residential => residential;
        public Color Commercial => commercial;
        public Color Industrial => industrial;
        public Color Touristic => touristic;
        public Color Landmark => landmark;
        public Color Park => park;
        public Color Delete => delete;

        public Color GetBuildingTypeColor(Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.BuildingTypeEnum buildType)
        {
            // Reads from the shared LoadedData copy rather than this object's fields, so the
            // result is the same on any instance. Any other value returns white.
            switch(buildType)
            {
                case GeneratedEnums.BuildingTypeEnum.Residential: return LoadedData.Residential;
                case GeneratedEnums.BuildingTypeEnum.Commercial: return LoadedData.Commercial;
                case GeneratedEnums.BuildingTypeEnum.Industrial: return LoadedData.Industrial;
                case GeneratedEnums.BuildingTypeEnum.Touristic: return LoadedData.Touristic;
                default: return Color.white;
            }
        }
    }
}
