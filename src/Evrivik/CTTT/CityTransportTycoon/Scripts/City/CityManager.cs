using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Stats;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;

using Evrivik.Core.Singleton;

using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City
{
	/// <summary>
	/// Helper class to manage access to core game entities used to construct and run cities.
	/// Acts as a middle man to expose game data to other systems in an organized fashion.
	/// </summary>
	public static class CityManager
	{
		/// <summary>
		/// The name of the file containing system level data for configuring the city.
		/// </summary>
		private const string CITY_SETTINGS_FILENAME = "CitySettingsData";

		/// <summary>
		/// Property for CitySettingsData static data instance.
		/// </summary>
		public static CitySettingsData CitySettings
		{
			// Fetched from the GameDatabase singleton on first read. Assigning null through the
			// setter makes the next read fetch it again.
			get
			{
				if (citySettings == null)
				{
					citySettings = BaseSingleton<GameDatabase>.Instance.CitySettingsData;
				}

				return citySettings;
			}
			set
			{
				citySettings = value;
			}
		}

		private static CitySettingsData citySettings;

		/// <summary>
		/// Property for CityStats singleton.
		/// </summary>
		public static Stats.CityStats CityStats
		{
			get
			{
				if (cityStats == null)
				{
					// Created on first access and kept for the rest of the run. Nothing in this
					// class ever replaces or clears it.
					cityStats = new Stats.CityStats();
				}

				return cityStats;
			}
		}

		private static Stats.CityStats cityStats;

		/// <summary>
		/// Property for DebugCityStatsData static data instance.
		/// </summary>
		public static DebugCityStatsData DebugCityStats
		{
			get
			{
				if (debugCityStats == null)
				{
					debugCityStats = new DebugCityStatsData();
				}

				return debugCityStats;
			}
		}

		private static DebugCityStatsData debugCityStats;

		/// <summary>
		/// The custom city camera for the game
		/// </summary>
		public static CityCamera CityCamera
		{
			get
			{
				return cityCamera;
			}
			set
			{
				cityCamera = value;
				// The tutorial is given the same camera whenever it changes, including null.
				// TutorialManager.Instance must therefore exist before this setter runs.
				TutorialManager.Instance.WorldCamera = (UnityEngine.Camera)cityCamera;
			}
		}

		private static CityCamera cityCamera;

		/// <summary>
		/// Whether game is loaded or not. Used for correct reset when network disconnects (not to reset game while game is only starting to load)
		/// </summary>
		public static bool GameLoadedAndInitialized { get; set; }
	}
}
