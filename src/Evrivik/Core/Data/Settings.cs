using System;
using PlayFab.ClientModels;
using Evrivik.Core.Database;
using Evrivik.Core.Singleton;
using Evrivik.Core.Data;

namespace Evrivik.Core.Data
{
	/// <summary>
	/// Top-level holder for the loaded data to avoid a Singleton.
	/// </summary>
	public static class Settings
	{
		/// <summary>
		/// Settings Data.  This should case to the
		/// sub-type expected.
		/// </summary>
		private static BaseSettingsData loadedSettings;
		/// <summary>
		/// Get the loaded settings object.
		/// </summary>
		public static BaseSettingsData LoadedData { get { return loadedSettings; } }

        /// <summary>
        /// Replaces any previously loaded settings with a fresh T. Activator needs a public
        /// parameterless constructor on T.
        /// </summary>
        public static void LoadSettings<T>() where T : BaseSettingsData
        {
            loadedSettings = (T)Activator.CreateInstance(typeof(T));

            loadedSettings.LoadSettings();
        }

		/// <summary>
		/// Saves the passed Settings.
		/// </summary>
		/// <param name="settingsObject">Settings object.</param>
		public static void SaveSettings(System.Object settingsObject)
		{
			// Acts on whatever is currently loaded; LoadSettings<T> must have run first, or
			// LoadedData is null.
			LoadedData.SaveSettings();
		}
	}
}
