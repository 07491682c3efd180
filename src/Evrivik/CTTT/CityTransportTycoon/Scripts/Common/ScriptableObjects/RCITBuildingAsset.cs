/*
 * Stores asset path lists for three building levels under a uid and turns a level plus a variation
 * index into one path. Levels 3 and 2 use their own lists, and every other level uses the level
 * one list, the same way in all three methods. Callers get a random index from
 * GetRandomVariationForLevel and pass it to GetPathByVariationAndLevel.
 */
using System.Collections.Generic;
using Evrivik.Core.Attributes;
using Evrivik.Core.Debugging;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects
{
    public class RCITBuildingAsset : ScriptableObject
    {
        /// <summary>
        /// RCITBuildingAssets uses this key to register and look up the asset.
        /// </summary>
        [SerializeField] public int uid;
        [SerializeField, AssetPath(typeof(GameObject), true)] List<string> levelOneVariations = null;
        [SerializeField, AssetPath(typeof(GameObject), true)] List<string> levelTwoVariations = null;
        [SerializeField, AssetPath(typeof(GameObject), true)] List<string> levelThreeVariations = null;

        /// <summary>
        /// Returns the list itself, so changes made by the caller alter this asset's data.
        /// </summary>
        public List<string> GetVariationsByLevel(int level)
        {
            if(level == 3)
                return levelThreeVariations;
            if(level == 2) 
                return levelTwoVariations;
            return levelOneVariations;
        }

        /// <summary>
        /// Returns an index, not a path, drawn from the range of the list that matches the level.
        /// </summary>
        public int GetRandomVariationForLevel(int level)
        {
            int variation = 0;
            if(level == 3)
                variation = RandomNumberGenerator.Instance.Range(0, levelThreeVariations.Count);
            else if(level == 2)
                variation = RandomNumberGenerator.Instance.Range(0, levelTwoVariations.Count);
            else
                variation = RandomNumberGenerator.Instance.Range(0, levelOneVariations.Count);
            return variation;
        }

        public string GetPathByVariationAndLevel(int variation, int level)
        {
            string path = string.Empty;
            if(level == 3)
            {
                // An out-of-range index is logged and replaced by 0. For example, level 2 with 5
                // variations and index 7 returns the first level two path.
                if(variation < 0 || variation >= levelThreeVariations.Count)
                {
                    DebugTools.LogError("GetPathByVariationAndLevel - error: invalid RCIT variation #{0} for level {1}.", variation, level);
                    variation = 0;
                }

                path = levelThreeVariations[variation];
            }
            else if(level == 2)
            {
                if(variation < 0 || variation >= levelTwoVariations.Count)
                {
                    DebugTools.LogError("GetPathByVariationAndLevel - error: invalid RCIT variation #{0} for level {1}.", variation, level);
                    variation = 0;
                }

                path = levelTwoVariations[variation];
            }
            else
            {
                if(variation < 0 || variation >= levelOneVariations.Count)
                {
                    DebugTools.LogError("GetPathByVariationAndLevel - error: invalid RCIT variation #{0} for level {1}.", variation, level);
                    variation = 0;
                }

                path = levelOneVariations[variation];
            }

            return path;
        }
    }
}
