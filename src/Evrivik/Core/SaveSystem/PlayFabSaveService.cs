/*
 * Stores save files as PlayFab user data through PlayfabManager. Each registered component adds
 * its file name to the key list that GetUserData requests. On success the returned values replace
 * SaveDataMap and GetUserDataComplete receives true; on failure the error is logged and it
 * receives false. DeleteAllUserData clears the map only once the delete succeeds.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Debugging;
using Evrivik.Core.Social.Playfab;
using PlayFab;
using PlayFab.ClientModels;

namespace Evrivik.Core.SaveSystem
{
	public class PlayFabSaveService : ISaveService
	{
		public List<string> SaveFileKeyList { get; } = new List<string>();

		public List<BaseSaveComponent> ServiceComponents { get; } = new List<BaseSaveComponent>();

		public Dictionary<string, string> SaveDataMap { get; } = new Dictionary<string, string>();

		public Action<bool> GetUserDataComplete { get; set; }

		public void RegisterSaveComponent(BaseSaveComponent component)
		{
			ServiceComponents.Add(component);
			SaveFileKeyList.Add(component.SaveFileName);
		}

		public void GetUserData()
		{
			PlayfabManager.Instance.GetSaveFiles(SaveFileKeyList, OnGetUserDataSuccess, OnGetUserDataFailure);
		}

		public void SendUserData(string key, string saveData)
		{
			PlayfabManager.Instance.UploadSavefile(key, saveData);
		}

		public void DeleteAllUserData()
		{
			PlayfabManager.Instance.DeleteSaveFiles(SaveFileKeyList, result => SaveDataMap.Clear(), LogError);
		}

		private void OnGetUserDataSuccess(GetUserDataResult result)
		{
			// Cleared first so that keys missing from this response don't keep stale values from
			// an earlier fetch.
			SaveDataMap.Clear();
			foreach (KeyValuePair<string, UserDataRecord> record in result.Data)
			{
				SaveDataMap[record.Key] = record.Value.Value;
			}
			GetUserDataComplete?.Invoke(true);
		}

		private void OnGetUserDataFailure(PlayFabError error)
		{
			LogError(error);
			GetUserDataComplete?.Invoke(false);
		}

		private void LogError(PlayFabError error)
		{
			DebugTools.LogError(error.GenerateErrorReport());
		}
	}
}
