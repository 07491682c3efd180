/*
 * Loads the BuildInfo asset from Resources once, caches a copy of it, and formats its three
 * numbers as a dotted version such as 1.4.27.
 */
using UnityEngine;

namespace Evrivik.Core.Social.Playfab
{
    public class BuildInfo : ScriptableObject
    {
        private static BuildInfo loadedData;

        [SerializeField] private int major;
        [SerializeField] private int minor;
        [SerializeField] private int build;

        public static BuildInfo LoadedData
        {
            get
            {
                if (loadedData == null)
                {
                    // Instantiate clones the asset, so runtime changes to the copy don't touch the
                    // loaded resource.
                    loadedData = Instantiate(Resources.Load<BuildInfo>("ScriptableObjects/BuildInfo"));
                }

                return loadedData;
            }
        }

        public string DotSeparatedFullVersion => $"{major}.{minor}.{build}";
    }
}
