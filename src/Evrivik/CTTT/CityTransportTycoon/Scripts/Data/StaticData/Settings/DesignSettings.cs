/*
 * Saves the current CityManager.CitySettings as JSON to a fixed file under the persistent data
 * path, and loads it back to replace those settings.
 */
using System.IO;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using TinyJSON;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings
{
    public static class DesignSettings
    {
        // The path for saving settings.
        private const string DESIGN_SETTINGS_PATH = "SaveFolder/";
        private const string DESIGN_SETTINGS_NAME = "DesignExport-CitySettingsData.gd";

        /// <summary>
        /// Writes to SaveFolder/DesignExport-CitySettingsData.gd under
        /// Application.persistentDataPath. File.WriteAllText does not create SaveFolder, so the
        /// write throws if that folder is missing.
        /// </summary>
        public static void SaveSettings()
        {
            string json = JSON.Dump(CityManager.CitySettings);
            string SavePath = Path.Combine(Application.persistentDataPath, DESIGN_SETTINGS_PATH + DESIGN_SETTINGS_NAME);

            File.WriteAllText(SavePath, json);
        }

        /// <summary>
        /// A missing file or a null result leaves CityManager.CitySettings unchanged.
        /// </summary>
        public static void LoadSettings()
        {
            string path = Path.Combine(Application.persistentDataPath, DESIGN_SETTINGS_PATH + DESIGN_SETTINGS_NAME);

            if (File.Exists(path))
            {
                string json = File.ReadAllText(path);
                var o = JSON.Load(json);
                CitySettingsData data = o.Make<CitySettingsData>();

                if(data != null)
                {
                    CityManager.CitySettings = data;
                }
            }
        }
    }
}
