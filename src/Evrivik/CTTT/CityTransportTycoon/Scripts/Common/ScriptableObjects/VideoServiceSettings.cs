/*
 * Holds the ad video service settings: the per-platform app keys, the name of the events prefab,
 * the reward video placement and a database id. Code reads them through the static LoadedData
 * property, which loads the asset from Resources once and caches an instantiated copy, with the
 * same lazy pattern as ResourceReference.
 */
using System;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects
{
    [Serializable]
    public class VideoServiceSettings: ScriptableObject
    {
        /// <summary>
        /// Cache behind LoadedData. It stays null until the first read.
        /// </summary>
        private static VideoServiceSettings loadedData;

        /// <summary>
        /// The field initializers are only defaults. Values serialized in the loaded asset replace
        /// them.
        /// </summary>
        [Header("Ironsource Settings")]
        [SerializeField]
        private string iOSAppId = "YOUR_IOS_APP_KEY";
        [SerializeField]
        private string androidAppId = "YOUR_ANDROID_APP_KEY";
        [SerializeField]
        private string ironSourcePrefabName = "IronSourceEventsPrefab";

        [Space]
        [Header("Ironsource Video Placements")]
        [SerializeField]
        private string rewardVideoPlacement;

        /// <summary>
        /// Not given an initializer, so it is 0 unless the asset sets it.
        /// </summary>
        [Space]
        [Header("Database UIDs")]
        [SerializeField]
        private int rewardVideoAdDBId;

        public string IOSAppId
        {
            get { return iOSAppId; }
        }

        public string AndroidAppId
        {
            get { return androidAppId; }
        }

        public string IronSourcePrefabName
        {
            get { return ironSourcePrefabName; }
        }

        public string RewardVideoPlacement
        {
            get { return rewardVideoPlacement; }
        }

        public int RewardVideoAdDBId
        {
            get { return rewardVideoAdDBId; }
        }


        public static VideoServiceSettings LoadedData
        {
            get
            {
                if (loadedData == null)
                {
                    // Instantiate clones the loaded asset, and that clone is what gets cached and
                    // returned.
                    loadedData = Instantiate(Resources.Load<VideoServiceSettings>("ScriptableObjects/VideoServiceSettings"));
                }
                return loadedData;
            }
        }
    }
}
