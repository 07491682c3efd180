/*
 * Static hub that loads and writes every save component, keyed by SaveType, so a second component
 * with the same key replaces the first. Separate passes fill JSON components from the online
 * service, from local files or from bundled new-game resources. Each pass skips components that
 * are already loaded, so the first pass to supply a component wins. Service-type components load
 * themselves, and CompleteLoad waits for them before dispatching the pass's SaveEvent. Writes go
 * to a local file and, if a service is registered, to the service as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using TinyJSON;
using UnityEngine;

namespace Evrivik.Core.SaveSystem
{
	public static class SaveSystem
	{
		private const string SAVE_FOLDER = "SaveFolder";

		public static bool saveReadable;

		private static readonly Dictionary<IComparable, BaseSaveComponent> saveComponents = new Dictionary<IComparable, BaseSaveComponent>();
		/// <summary>
		/// File names already given to the service, so that components sharing a name register with
		/// it only once.
		/// </summary>
		private static readonly HashSet<string> serviceSaveFileNames = new HashSet<string>();
		private static ISaveService saveService;

		public static string SavePath
		{
			get { return Path.Combine(Application.persistentDataPath, SAVE_FOLDER); }
		}

		public static void RegisterService(ISaveService service)
		{
			saveService = service;
			// Names tracked for the previous service are dropped, and every current component is
			// offered to the new one.
			serviceSaveFileNames.Clear();
			foreach (BaseSaveComponent component in saveComponents.Values)
			{
				RegisterWithService(component);
			}
		}

		internal static void RegisterSaveComponent(BaseSaveComponent component)
		{
			saveComponents[component.SaveType] = component;
			RegisterWithService(component);
		}

		internal static void UnregisterSaveComponent(BaseSaveComponent component)
		{
			BaseSaveComponent registered;
			// Removes only this exact instance, so disposing a replaced component leaves its
			// replacement registered.
			if (saveComponents.TryGetValue(component.SaveType, out registered) && registered == component)
			{
				saveComponents.Remove(component.SaveType);
			}
		}

		private static void RegisterWithService(BaseSaveComponent component)
		{
			if (saveService != null && component.LoadType == LoadType.JSON && serviceSaveFileNames.Add(component.SaveFileName))
			{
				saveService.RegisterSaveComponent(component);
			}
		}

		public static void TryLoadFromService()
		{
			if (saveService == null)
			{
				// Without a service, the service pass is reported as failed at once.
				DoNotTryLoadFromService();
				return;
			}
			saveService.GetUserDataComplete = OnGetUserDataComplete;
			saveService.GetUserData();
		}

		public static void DoNotTryLoadFromService()
		{
			EventRelay.Dispatch(SaveEvent.ServiceLoadComplete, false);
		}

		public static void TryLoadLocal()
		{
			CompleteLoad(SaveEvent.LocalLoadComplete, LoadMissing(component => FileUtils.LoadStringFromFile(SavePath, component.SaveFileName, false)));
		}

		public static void LoadNewGames()
		{
			CompleteLoad(SaveEvent.NewGamesLoadComplete, LoadMissing(ReadNewGame));
		}

		private static void OnGetUserDataComplete(bool success)
		{
			saveService.GetUserDataComplete = null;
			// A failed fetch skips LoadMissing and reports false. A file name absent from the map
			// yields null, which leaves that component unloaded.
			CompleteLoad(SaveEvent.ServiceLoadComplete, success && LoadMissing(component =>
			{
				string json;
				saveService.SaveDataMap.TryGetValue(component.SaveFileName, out json);
				return json;
			}));
		}

		private static bool LoadMissing(Func<BaseSaveComponent, string> getJson)
		{
			bool allLoaded = true;
			// Loops over a copy, so components that register or dispose during a load cannot break
			// the iteration.
			foreach (BaseSaveComponent component in saveComponents.Values.ToList())
			{
				if (component.LoadType != LoadType.JSON || component.IsLoaded)
				{
					continue;
				}

				string json = getJson(component);
				// Null or empty data is skipped and a throwing load is logged; in both cases
				// IsLoaded decides the outcome.
				if (!string.IsNullOrEmpty(json))
				{
					try
					{
						component.LoadFromJSON(json);
					}
					catch (Exception e)
					{
						DebugTools.LogError("Could not load save {0}: {1}", component.SaveFileName, e.Message);
					}
				}
				// Components that were already loaded were skipped above, so the result is true
				// only when every JSON component is now loaded.
				allLoaded &= component.IsLoaded;
			}
			return allLoaded;
		}

		private static void CompleteLoad(SaveEvent saveEvent, bool jsonLoaded)
		{
			List<BaseSaveComponent> pending = saveComponents.Values.Where(c => c.LoadType == LoadType.Service && !c.IsLoaded).ToList();
			// A failed JSON pass, or a pass with no unloaded service components, dispatches
			// immediately.
			if (!jsonLoaded || pending.Count == 0)
			{
				EventRelay.Dispatch(saveEvent, jsonLoaded);
				return;
			}

			// Shared countdown. With 3 pending, the third callback brings it to 0 and dispatches
			// once, reporting true only if every component of either type is loaded.
			int remaining = pending.Count;
			foreach (BaseSaveComponent component in pending)
			{
				component.LoadFromService(() =>
				{
					if (--remaining == 0)
					{
						EventRelay.Dispatch(saveEvent, saveComponents.Values.All(c => c.IsLoaded));
					}
				});
			}
		}

		private static string ReadNewGame(BaseSaveComponent component)
		{
			string path = GetNewGamePath(component.SaveType);
			// There is no bundled data for this type, so a default SaveData is created. Returning
			// null makes LoadMissing skip the component, which still counts as loaded.
			if (path == null)
			{
				component.CreateNewSaveData();
				return null;
			}
			TextAsset asset = Resources.Load<TextAsset>(path);
			return asset != null ? asset.text : null;
		}

		private static string GetNewGamePath(IComparable saveType)
		{
			ResourceReference resources = ResourceReference.LoadedData;
			switch (saveType as SaveType?)
			{
				case SaveType.WorldEntities:
					return resources.NewGameEntities;
				case SaveType.WorldInfrastructure:
					return resources.NewGameInfrastructure;
				case SaveType.Sectors:
					return resources.NewGameSectors;
				case SaveType.Missions:
					return resources.NewGameMissions;
				default:
					return null;
			}
		}

		public static void Save(IComparable saveType)
		{
			BaseSaveComponent component;
			if (saveComponents.TryGetValue(saveType, out component))
			{
				Write(component);
			}
		}

		public static void SaveAll()
		{
			foreach (BaseSaveComponent component in saveComponents.Values.ToList())
			{
				Write(component);
			}
		}

		public static void ResetAllSaves()
		{
			// The folder must exist, because File.Delete throws when the directory is missing.
			DirectoryUtils.CreateIfNeeded(SavePath);
			foreach (BaseSaveComponent component in saveComponents.Values.Where(c => c.LoadType == LoadType.JSON))
			{
				File.Delete(Path.Combine(SavePath, component.SaveFileName));
			}
			if (saveService != null)
			{
				saveService.DeleteAllUserData();
			}
		}

		private static void Write(BaseSaveComponent component)
		{
			// Runs for every component, before the checks that skip service-type or unloaded ones.
			component.UpdateSaveData();
			if (component.LoadType != LoadType.JSON || !component.IsLoaded)
			{
				return;
			}

			string json = JSON.Dump(component.SaveData, saveReadable ? EncodeOptions.PrettyPrint : EncodeOptions.None);
			FileUtils.SaveByteArrayToStorage(SavePath, component.SaveFileName, Encoding.UTF8.GetBytes(json));
			if (saveService != null)
			{
				saveService.SendUserData(component.SaveFileName, json);
			}
		}
	}
}
