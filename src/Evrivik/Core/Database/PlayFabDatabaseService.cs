/*
 * Fetches title data through PlayfabManager, either for the version keys fixed at construction or
 * for a given list of file names, and copies the result into DatabaseVersionMap or DatabaseMap.
 * Callbacks pile up on the matching delegate until a response arrives, are each invoked with the
 * outcome, and are then cleared.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;

using Evrivik.Core.Debugging;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;

namespace Evrivik.Core.Database
{
	public class PlayFabDatabaseService : IDatabaseService
	{
		List<string> versionKeyList;
		
		public Dictionary<string, string> DatabaseVersionMap { get; private set; }
		
		public Dictionary<string, string> DatabaseMap { get; private set; }
		
		public Action<bool> GetDatabaseVersionComplete { get; set; }
		
        public Action<bool> GetDatabaseFilesComplete { get; set; }

		/// <summary>
		/// The keys sent with every version fetch.
		/// </summary>
		public PlayFabDatabaseService(params string[] versionKeys)
		{
			versionKeyList = new List<string>(versionKeys);
			
			DatabaseVersionMap = new Dictionary<string, string>(versionKeyList.Count);
			DatabaseMap = new Dictionary<string, string>();
		}


        public void GetDatabaseVersion(Action<bool> callback)
		{
            if (callback != null)
            {
                // Added with +=, so every caller that asks before the response arrives is notified
                // by that one response.
                GetDatabaseVersionComplete += callback;
            }

            PlayfabManager.Instance.GetDatabaseFiles(versionKeyList, OnGetDatabaseVersionSuccess, OnGetDatabaseVersionFailure);
		}
		
        public void GetDatabaseFiles(List<string> dbFilenames, Action<bool> callback)
		{
            if (callback != null)
            {
                GetDatabaseFilesComplete += callback;
            }

            PlayfabManager.Instance.GetDatabaseFiles(dbFilenames, OnGetDatabaseFilesSuccess, OnGetDatabaseFilesFailure);
		}



		private void OnGetDatabaseVersionSuccess( GetTitleDataResult result)
		{
			// Cleared first so that keys absent from this response don't linger from an earlier
			// one.
			DatabaseVersionMap.Clear();

			foreach (KeyValuePair<string, string> kvp in result.Data)
			{
				DatabaseVersionMap[kvp.Key] = kvp.Value;
            }
            
            GetDatabaseVersionComplete.SafeInvoke(true);
            GetDatabaseVersionComplete = null;
		}


		private void OnGetDatabaseVersionFailure(PlayFabError error)
        {
            GetDatabaseVersionComplete.SafeInvoke(false);
            GetDatabaseVersionComplete = null;
        }

		
		private void OnGetDatabaseFilesSuccess(GetTitleDataResult result)
		{
			DatabaseMap.Clear();

			foreach (KeyValuePair<string, string> kvp in result.Data)
			{
                DatabaseMap[kvp.Key] = kvp.Value;
			}

            GetDatabaseFilesComplete.SafeInvoke(true);
            GetDatabaseFilesComplete = null;
		}


		/// <summary>
		/// Unlike a failed version fetch, which keeps the previous version map, a failed file fetch
		/// empties DatabaseMap before the callbacks run.
		/// </summary>
		private void OnGetDatabaseFilesFailure(PlayFabError error)
        {
            DatabaseMap.Clear();

            GetDatabaseFilesComplete.SafeInvoke(false);
            GetDatabaseFilesComplete = null;
        }
    }
}
