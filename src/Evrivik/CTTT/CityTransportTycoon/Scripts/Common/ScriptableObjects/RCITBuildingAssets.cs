/*
 * Static registry that maps uids to building assets loaded from eight fixed Resources paths.
 * Initialize must run before any lookup, because it creates the dictionary. Destroy unloads every
 * asset and sets the dictionary back to null, so lookups after Destroy need another Initialize. A
 * lookup for an unknown uid falls back to the asset registered under 1001.
 */
using System.Collections.Generic;
using Evrivik.Core.Debugging;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects
{
    public class RCITBuildingAssets
    {
        static Dictionary<int, RCITBuildingAsset> buildingAssets;

        /// <summary>
        /// Initialize loads each path once, and a path with no asset behind it is skipped instead
        /// of failing.
        /// </summary>
        const string commercial2x2Path = "ScriptableObjects/Commercial2x2";
        const string commercial4x4Path = "ScriptableObjects/Commercial4x4";
        const string industrial2x2Path = "ScriptableObjects/Industrial2x2";
        const string industrial4x4Path = "ScriptableObjects/Industrial4x4";
        const string residential2x2Path = "ScriptableObjects/Residential2x2";
        const string residential4x4Path = "ScriptableObjects/Residential4x4";
        const string touristic2x2Path = "ScriptableObjects/Touristic2x2";
        const string touristic4x4Path = "ScriptableObjects/Touristic4x4";

        public static void Initialize()
        {
            buildingAssets = new Dictionary<int, RCITBuildingAsset>();
            RCITBuildingAsset commercial2 =
                Resources.Load<RCITBuildingAsset>(commercial2x2Path);
            if(commercial2 != null)
            {
                // Add throws if two loaded assets share a uid, so every asset must carry a
                // distinct uid.
                buildingAssets.Add(commercial2.uid, commercial2);
            }

            RCITBuildingAsset commercial4 =
                Resources.Load<RCITBuildingAsset>(commercial4x4Path);
            if(commercial4 != null)
            {
                buildingAssets.Add(commercial4.uid, commercial4);
            }

            RCITBuildingAsset industrial2 =
                Resources.Load<RCITBuildingAsset>(industrial2x2Path);
            if(industrial2 != null)
            {
                buildingAssets.Add(industrial2.uid, industrial2);
            }

            RCITBuildingAsset industrial4 =
                Resources.Load<RCITBuildingAsset>(industrial4x4Path);
            if(industrial4 != null)
            {
                buildingAssets.Add(industrial4.uid, industrial4);
            }

            RCITBuildingAsset residential2 =
                Resources.Load<RCITBuildingAsset>(residential2x2Path);
            if(residential2 != null)
            {
                buildingAssets.Add(residential2.uid, residential2);
            }

            RCITBuildingAsset residential4 =
                Resources.Load<RCITBuildingAsset>(residential4x4Path);
            if(residential4 != null)
            {
                buildingAssets.Add(residential4.uid, residential4);
            }

            RCITBuildingAsset touristic2 =
                Resources.Load<RCITBuildingAsset>(touristic2x2Path);
            if(touristic2 != null)
            {
                buildingAssets.Add(touristic2.uid, touristic2);
            }

            RCITBuildingAsset touristic4 =
                Resources.Load<RCITBuildingAsset>(touristic4x4Path);
            if(touristic4 != null)
            {
                buildingAssets.Add(touristic4.uid, touristic4);
            }
        }

        public static void Destroy()
        {
            // Does nothing if Initialize never ran or Destroy already ran.
            if(buildingAssets != null)
            {
                foreach(KeyValuePair<int, RCITBuildingAsset> pair in buildingAssets)
                {
                    Resources.UnloadAsset(pair.Value);
                }
                
                buildingAssets.Clear();
                buildingAssets = null;
            }
        }

        /// <summary>
        /// Throws if called before Initialize or after Destroy, because buildingAssets is null
        /// then.
        /// </summary>
        public static RCITBuildingAsset GetRCITBuildingAssetByUID(int uid)
        {
            RCITBuildingAsset asset = null;
            // Example: a missing uid 2002 returns the asset under 1001. If 1001 is also missing,
            // TryGetValue leaves asset null and null is returned.
            if(!buildingAssets.TryGetValue(uid, out asset))
            {
                buildingAssets.TryGetValue(1001, out asset);
            }

            return asset;
        }
    }
}
