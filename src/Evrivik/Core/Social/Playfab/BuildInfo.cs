using UnityEngine;

namespace Evrivik.Core.Social.Playfab
{
    /// <summary>
    /// The application's version, read from the "ScriptableObjects/BuildInfo" asset.
    /// </summary>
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
                    loadedData = Instantiate(Resources.Load<BuildInfo>("ScriptableObjects/BuildInfo"));
                }

                return loadedData;
            }
        }

        /// <summary>
        /// The version as "major.minor.build".
        /// </summary>
        public string DotSeparatedFullVersion => $"{major}.{minor}.{build}";
    }
}
