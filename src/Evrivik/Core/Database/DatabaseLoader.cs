/*
 * Keeps a game database of JSON files in sync across three sources: the copy embedded in
 * Resources, a cache under the persistent data path, and a remote service. It then feeds each file
 * to its registered component. Components register first, keyed by file name.
 * TryLoadCachedDatabase refreshes the cache from Resources when needed, reads the cached version
 * files and every component file into databaseMap, loads the components and raises
 * LocalLoadComplete. The service path fetches the remote version, can demand an app update, and
 * downloads either the files whose per-file version rose or every file; the downloads are saved to
 * the cache, loaded into the components, and JsonServiceLoadComplete is raised. The static fields
 * cachedDatabaseVersion, databaseMap and the success flag are shared by all of these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Evrivik.Core.Debugging;
using Evrivik.Core.Dispatcher;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Social.Playfab;
using Evrivik.Core.Utils;

using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;

using TinyJSON;

using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.Core.Database
{
	public static class DatabaseLoader
	{
        public const string VERSION_INFO = "VersionInfo";
        public const string DATABASE_VERSION = "DatabaseVersion";
        public const string ANDROID_MIN_VERSION = "androidMinVersion";
        public const string IOS_MIN_VERSION = "iosMinVersion";

        public const string VERSION_EXTENSION = ".txt";


        /// <summary>
        /// Cache folder; each cached file is stored here as its name plus .json.
        /// </summary>
        public static readonly string DATABASE_PATH = Path.Combine(Application.persistentDataPath, "Database");
        private const string RESOURCES_DEFAULT_DATABASE_PATH = "DefaultDatabase/";

        private const string UNKOWN_VERSION_KEY = "view_settings__unknown_version";

        private const EncodeOptions jsonEncodeOptions = EncodeOptions.EnforceHScroll |
                                                        EncodeOptions.NoTrailingNewline;


        /// <summary>
        /// File name to file contents as last read from the cache or the service; entries may still
        /// be compressed until InitializeDatabaseComponents decompresses them.
        /// </summary>
        private static Dictionary<string, string> databaseMap = new Dictionary<string, string>();
        /// <summary>
        /// Components loaded from JSON, keyed by their Filename; the same key names the cached file
        /// and the service entry.
        /// </summary>
        private static Dictionary<string, BaseDatabaseComponent> databaseComponentMap = new Dictionary<string, BaseDatabaseComponent>();

        /// <summary>
        /// Components that load themselves from the service; they have no file and are tracked only
        /// for the all-loaded check.
        /// </summary>
        private static List<BaseDatabaseComponent> serviceComponents = new List<BaseDatabaseComponent>();

        private static IDatabaseService databaseService = null;

        /// <summary>
        /// Written by InitializeDatabaseComponents and read by TryLoadCachedDatabase once that
        /// coroutine finishes, which is how the coroutine hands back its result.
        /// </summary>
        private static bool databaseComponentsSucessfulyInitialized = false;

        /// <summary>
        /// Version of the files the cache holds or is about to hold; SaveDatabaseToLocalStorage
        /// writes it out next to the files.
        /// </summary>
        private static DatabaseVersion cachedDatabaseVersion = null;

        /// <summary>
        /// True when every service component reports IsLoaded, and also true when none are
        /// registered; the loop stops at the first one not loaded.
        /// </summary>
        private static bool AllServiceComponentsLoaded
        {
            get
            {
                bool allComponentsLoaded = true;

                foreach (BaseDatabaseComponent databaseComponent in serviceComponents)
                {
                    allComponentsLoaded &= databaseComponent.IsLoaded;
                    
                    if (!allComponentsLoaded)
                        break;
                }

                return allComponentsLoaded;
            }
        }


		/// <summary>
		/// Returns the Android key on every platform, so the minimum app version is stored and
		/// looked up under that name everywhere.
		/// </summary>
		public static string PLATFORM_MIN_VERSION
        {
            get
            {
                return ANDROID_MIN_VERSION;
            }
        }

        #region Registration


		/// <summary>
		/// Registers a service headless.
		/// </summary>
		public static void RegisterService( IDatabaseService aDatabaseService )
		{
			databaseService = aDatabaseService;
		}


		/// <summary>
		/// Registers a database component to handle database loading.
		/// </summary>
		public static void RegisterDatabaseComponent(BaseDatabaseComponent databaseComponent)
        {
            // Registering a second JSON component with the same Filename makes Dictionary.Add
            // throw ArgumentException; service components are appended with no duplicate check.
            switch (databaseComponent.LoadType)
            {
                case LoadType.JSON:
                    databaseComponentMap.Add(databaseComponent.Filename, databaseComponent);
                    break;
                case LoadType.Service:
                    serviceComponents.Add(databaseComponent);
                    break;
                default:
                    DebugTools.LogError("Unhandled save component type when registering. {0}", databaseComponent.GetType());
                    break;
            }
        }


        #endregion

        #region LoadLocalDatabase

        /// <summary>
        /// Loads the database from the cache alone and dispatches LocalLoadComplete with true only
        /// if the version files parse, every component file is non-empty and every component loads;
        /// it never dispatches JsonServiceLoadComplete itself.
        /// </summary>
        public static IEnumerator TryLoadCachedDatabase()
        {
            bool allSuccess = true;

            #region load and verify files

            yield return CoroutineRunner.RunCoroutine(VerifyCachedDatabase()); // cortuine that verifies that all files contained in bundle are inside the DB folder

            // Fills cachedDatabaseVersion; if the version files are missing or malformed, no
            // component file is read.
            allSuccess &= TryLoadCachedDatabaseVersion();
            yield return null;

            float executionTime = 0;
            string filename = string.Empty;

            if (allSuccess)
            {
                var iterator = databaseComponentMap.GetEnumerator();

                while (iterator.MoveNext())
                {
                    KeyValuePair<string, BaseDatabaseComponent> kvp = iterator.Current;

                    executionTime = UnityEngine.Time.time;
                    filename = kvp.Value.Filename;

                    // A missing or empty file is still stored in the map, but it turns allSuccess
                    // false, so the components are not initialized.
                    string jsonString = LoadLocalFile(kvp.Value.Filename);
                    databaseMap[kvp.Key] = jsonString;

                    allSuccess &= !string.IsNullOrEmpty(jsonString);
                    
                    // Yielding after each file spreads the reads over several frames.
                    yield return null;
                }
            }
            #endregion

            yield return null;

            if (allSuccess)
            {
                // Both dispatch flags are false, so InitializeDatabaseComponents raises no event
                // and the outcome is read back from the shared flag on the next line.
                yield return CoroutineRunner.RunCoroutine(InitializeDatabaseComponents(databaseMap, dispatchLoadCompleteOnSuccess: false, dispatchLoadCompleteOnFail: false));
                allSuccess &= databaseComponentsSucessfulyInitialized;
            }

            EventRelay.Dispatch(DatabaseEvent.LocalLoadComplete, allSuccess);
        }


        /// <summary>
        /// Login-failure path: verification is started but not waited on, so
        /// JsonServiceLoadComplete(false) goes out before any copy from Resources finishes.
        /// </summary>
        public static void SkipLoadDatabaseVersion()
        {
            CoroutineRunner.RunCoroutine(VerifyCachedDatabase());
            RemoveDatabaseVersionCallbacks();
            EventRelay.Dispatch(DatabaseEvent.JsonServiceLoadComplete, false);
        }

        #endregion

        /// <summary>
        /// Passes null instead of a file list; the completion handler reads the service's version
        /// map, which must already hold the three version keys.
        /// </summary>
        public static void TryLoadCompleteDatabaseFromService()
        {
            databaseService.GetDatabaseFiles(null, OnServiceVersionCompleteLoadComplete);
        }
        
        public static void TryLoadDatabaseVersionFromService()
        {
            databaseService.GetDatabaseVersion(OnServiceVersionLoadComplete);
        }
        
        /// <summary>
        /// Each service component calls back when it finishes, and SystemServiceLoadComplete fires
        /// from a callback that finds all of them loaded.
        /// </summary>
        public static void InitializeServiceComponents()
        {
            foreach (BaseDatabaseComponent databaseComponent in serviceComponents)
            {
                databaseComponent.LoadFromService(OnLoadFromServiceComplete);
            }
        }


        #region Service Callbacks

        private static void OnLoadFromServiceComplete()
        {
            if (AllServiceComponentsLoaded)
            {
                EventRelay.Dispatch(DatabaseEvent.SystemServiceLoadComplete, null);
            }
        }


        /// <summary>
        /// On success the service's version map is compared with the cache; on failure
        /// ServiceVersionLoadComplete(false) is raised.
        /// </summary>
        private static void OnServiceVersionLoadComplete( bool success )
        {
            if (success)
            {
                TryCompareAndGetNewerDatabaseFiles(databaseService.DatabaseVersionMap);
            }
            else
            {
                EventRelay.Dispatch(DatabaseEvent.ServiceVersionLoadComplete, false);
            }
        }

        private static void OnServiceVersionCompleteLoadComplete( bool success )
        {
            if (success)
            {
                // These values are used as stored in the version map; a missing key throws
                // KeyNotFoundException.
                DatabaseVersion newVersion = TryConvertVersionStrings (databaseService.DatabaseVersionMap [DATABASE_VERSION],
                    databaseService.DatabaseVersionMap [PLATFORM_MIN_VERSION],
                    databaseService.DatabaseVersionMap [VERSION_INFO]);
                if (newVersion == null)
                {
                    EventRelay.Dispatch(DatabaseEvent.ServiceVersionLoadComplete, false);
                    return;
                }
                cachedDatabaseVersion = newVersion;
                // Requests every registered JSON file regardless of its per-file version.
                List<string> filesToUpdate = new List<string> ();
                foreach (KeyValuePair<string, BaseDatabaseComponent> kvp in databaseComponentMap) {
                    filesToUpdate.Add (kvp.Key);
                }
                
                TryLoadFromService(filesToUpdate, OnGetAllDatabaseFilesComplete);
            }
            else
            {
                EventRelay.Dispatch(DatabaseEvent.ServiceVersionLoadComplete, false);
            }
        }
        #endregion

        #region Local Utils

        /// <summary>
        /// When the version embedded in Resources is newer than the cached one, every embedded file
        /// is copied again; for example, embedded 1.3 against cached 1.2 triggers the copy.
        /// </summary>
        private static void CheckIfCacheMatchesOrExceedsEmbeddedDatabase()
        {
            Version embeddedDatabaseVersion = null;

            TextAsset[] embeddedTextAssets = Resources.LoadAll<TextAsset>(RESOURCES_DEFAULT_DATABASE_PATH);
            foreach (TextAsset asset in embeddedTextAssets)
            {
                if (asset.name == DATABASE_VERSION)
                {
                    string serializedString = JSON.Load(DeserializeString(asset.bytes)).Make<string>();
                    embeddedDatabaseVersion = new Version(serializedString);
                    break;
                }
            }

            var cachedDatabaseVersionString = JSON.Load(LoadLocalFile(DATABASE_VERSION)).Make<string>();
            Version cachedDatabaseVersion = new Version(cachedDatabaseVersionString);

            if (embeddedDatabaseVersion > cachedDatabaseVersion)
            {
                IEnumerator copyRoutine = CopyDefaultDatabaseToLocalStorage();
                // Calling MoveNext until it returns false runs the whole copy right now, stepping
                // past its yields instead of waiting frames.
                while (copyRoutine.MoveNext()) { }
            }
        }

        /// <summary>
        /// Recopies the embedded files when the cache holds a different number of files than
        /// Resources (for example 11 cached against 12 embedded), then also recopies if the
        /// embedded version is newer.
        /// </summary>
        private static IEnumerator VerifyCachedDatabase()
        {
            DirectoryUtils.CreateIfNeeded(DATABASE_PATH);

            string[] cachedFiles = Directory.GetFiles(DATABASE_PATH);
            if (cachedFiles.Length != GetFileCountOfEmbeddedDatabase()) // faz um refresh na base local 
            {
                yield return CoroutineRunner.RunCoroutine(CopyDefaultDatabaseToLocalStorage());
            }

            CheckIfCacheMatchesOrExceedsEmbeddedDatabase();
        }



        private static int GetFileCountOfEmbeddedDatabase()
        {
			TextAsset[] assets = Resources.LoadAll<TextAsset>(RESOURCES_DEFAULT_DATABASE_PATH);
			return assets.Length;
		}

        /// <summary>
        /// Writes the raw bytes of each embedded asset to the cache as name.json, one file per
        /// frame.
        /// </summary>
        private static IEnumerator CopyDefaultDatabaseToLocalStorage()
        {
			TextAsset[] assets = Resources.LoadAll<TextAsset>(RESOURCES_DEFAULT_DATABASE_PATH);

			DirectoryUtils.CreateIfNeeded(DATABASE_PATH);

			yield return null;

			foreach (TextAsset asset in assets)
			{
				FileUtils.SaveByteArrayToStorage(DATABASE_PATH, asset.name + ".json", asset.bytes);

				yield return null;
			}
		}


        /// <summary>
        /// The version and platform files hold JSON-encoded strings and are decoded first, while
        /// the version-info file is passed through whole; returns false when any part fails to
        /// convert.
        /// </summary>
        private static bool TryLoadCachedDatabaseVersion()
        {
            //load DB versions
            string serializedString = JSON.Load(LoadLocalFile(DATABASE_VERSION)).Make<string>();
            string serializedPlatformString = JSON.Load (LoadLocalFile(PLATFORM_MIN_VERSION)).Make<string>();
            string serializedVersionInfoString = LoadLocalFile(VERSION_INFO);

            cachedDatabaseVersion = TryConvertVersionStrings (serializedString, serializedPlatformString, serializedVersionInfoString);

            return cachedDatabaseVersion != null;
        }


		/// <summary>
		/// Returns null instead of throwing when the file-version JSON or either version string
		/// can't be parsed, because DatabaseVersion's constructor parses both strings inside the
		/// try.
		/// </summary>
		private static DatabaseVersion TryConvertVersionStrings( string dbVersionString, string platformMinVersionString, string versionDataString )
        {
			versionDataString = FileUtils.DecompressString(versionDataString);

			try
			{
				VersionInfoData versionInfo = JSON.Load(versionDataString).Make<VersionInfoData>();
				return new DatabaseVersion(dbVersionString, platformMinVersionString, versionInfo);
            }
            catch
            {
				return null;
			}
		}



        /// <summary>
        /// Reads filename.json from the cache folder, creating the folder first if needed.
        /// </summary>
        private static string LoadLocalFile(string filename)
        {
            DirectoryUtils.CreateIfNeeded(DATABASE_PATH);

            string jsonStr =  FileUtils.LoadStringFromFile(DATABASE_PATH, filename + ".json", true);
            
            return jsonStr;
        }


		private static string LoadResourceFile(string path, string filename)
		{
			TextAsset bundleText = Resources.Load<TextAsset>(path + filename);
			return DeserializeString(bundleText.bytes);
		}


		/// <summary>
		/// BinaryReader.ReadString reads a length-prefixed string; the Int32 before it is read and
		/// discarded, and a record of any other type leaves the string null before decompression.
		/// </summary>
		private static string DeserializeString(byte[] bytes)
		{
			string serializedString = string.Empty;

			using (MemoryStream stream = new MemoryStream(bytes))
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Skips the 17-byte serialization header and reads a single string record (type 6).
				reader.ReadBytes(17);
				if (reader.ReadByte() == 6)
				{
					reader.ReadInt32();
					serializedString = reader.ReadString();
				}
				else
				{
					serializedString = null;
				}
                serializedString = FileUtils.DecompressString(serializedString);
			}
			return serializedString;
		}


		/// <summary>
		/// Parses the DATABASE_VERSION entry as a float; float.TryParse sets version to 0 and
		/// returns false when parsing fails.
		/// </summary>
		private static bool GetDatabaseVersion(Dictionary<string, string> dictionary, string key, out float version)
		{
			string versionString = dictionary[DATABASE_VERSION];

			return float.TryParse(versionString, out version);
		}
        #endregion

        #region Service Utils


        /// <summary>
        /// With no registered service, JsonServiceLoadComplete(false) is raised instead of calling
        /// the callback.
        /// </summary>
        private static void TryLoadFromService(List<string> dbFilesNames, Action<bool> callback)
		{

            if (databaseService != null)
            {
                databaseService.GetDatabaseFiles(dbFilesNames, callback);
            }
            else
            {
                EventRelay.Dispatch(DatabaseEvent.JsonServiceLoadComplete, false);
            }
		}


		/// <summary>
		/// Based on the service's version entries, chooses between forcing an app update,
		/// downloading the changed files, and keeping the cache.
		/// </summary>
		private static void TryCompareAndGetNewerDatabaseFiles(Dictionary<string, string> serviceVersion)
		{
			string databaseVersionString = FileUtils.DecompressString(serviceVersion[DATABASE_VERSION]);
			string platformMinVersionString = FileUtils.DecompressString(serviceVersion[PLATFORM_MIN_VERSION]);
            string serializedFileVersionsString = FileUtils.DecompressString(serviceVersion[VERSION_INFO]);

			DatabaseVersion version = TryConvertVersionStrings(databaseVersionString, platformMinVersionString, serializedFileVersionsString);

			if (version != null)
			{
                // The service version is published to GameDatabase before the app check, so it is
                // set even when an update is forced.
                GameDatabase.Instance.Version = version.Version;

                #region VerifyClientVersion
                // System.Version compares part by part: app 1.4.2 against a minimum of 1.5 is
                // lower, so ForceUpdate is raised and nothing is downloaded.
                Version appVersion = new Version(BuildInfo.LoadedData.DotSeparatedFullVersion);
                
                if(appVersion < version.PlatformMinVersion)
                {
                    EventRelay.Dispatch(DatabaseEvent.ForceUpdate, null);

                    return;
                }
                #endregion

                // Reloads the cached version from disk, which replaces cachedDatabaseVersion
                // before the comparison.
                bool success = TryLoadCachedDatabaseVersion();

                if (success)
                {
                    // An equal or older service version keeps the cache and reports success.
                    if (version.Version > cachedDatabaseVersion.Version)
                    {
                        List<string> filesToUpdate = new List<string>();


                        // Only indexes present in both arrays are compared, and names come from
                        // the cached list, so both lists must keep files in the same order; for
                        // example, service versions [3,5] against cached [3,4] request only the
                        // second file.
                        var fileCount = Mathf.Min(version.FileVersions.versions.Length, cachedDatabaseVersion.FileVersions.versions.Length);
                        for (int i = 0; i<fileCount ; i++)
                        {
                            if (version.FileVersions.versions[i] > cachedDatabaseVersion.FileVersions.versions[i])
                            {
                                filesToUpdate.Add(cachedDatabaseVersion.FileVersions.fileNames[i]);
                            }
                        }

                        TryLoadFromService(filesToUpdate, OnGetDatabaseFilesComplete);

                        // Set after the request is issued; SaveDatabaseToLocalStorage writes
                        // whatever this holds when the download callback runs.
                        cachedDatabaseVersion = version;
                    }
                    else
                    {
                        EventRelay.Dispatch(DatabaseEvent.JsonServiceLoadComplete, true);
                    }
                }
                else
                {
                    EventRelay.Dispatch(DatabaseEvent.JsonServiceLoadComplete, false);
                }
            }
            else
            {
                EventRelay.Dispatch(DatabaseEvent.ServiceVersionLoadComplete, false);
            }
		}
		#endregion


		/// <summary>
		/// Merges the downloaded files over the existing map, so unchanged files keep the contents
		/// read by the local load; the map is saved before UncompressDatabaseMap, so the cache
		/// keeps the form the service sent.
		/// </summary>
		private static void OnGetDatabaseFilesComplete(bool success)
		{
			if (success)
			{
                foreach (var item in databaseService.DatabaseMap)
                {
                    databaseMap[item.Key] = item.Value;
                }

				SaveDatabaseToLocalStorage();

				UncompressDatabaseMap(databaseMap);
                CoroutineRunner.RunCoroutine(InitializeDatabaseComponents(databaseMap));
			}
            else
            {
                // A failed download shows the error popup through PlayfabManager instead of
                // raising a database event.
                PlayfabManager.Instance.ShowPlayFabErrorPopupAndResetGame();
            }
		}


        /// <summary>
        /// Detaches the login handlers so that a later login result doesn't start another load.
        /// </summary>
        private static void RemoveDatabaseVersionCallbacks()
        {
            PlayfabManager.Instance.LoginSuccess -= StartTryLoadCachedDatabase;
            PlayfabManager.Instance.LoginFailure -= SkipLoadDatabaseVersion;
        }


        public static void StartTryLoadCachedDatabase()
        {
            CoroutineRunner.RunCoroutine(TryLoadCachedDatabase());
        }



        /// <summary>
        /// Full-download handler; on failure it shows the error popup and leaves databaseMap
        /// untouched.
        /// </summary>
        private static void OnGetAllDatabaseFilesComplete(bool success)
        {
            if (!success)
            {
                PlayfabManager.Instance.ShowPlayFabErrorPopupAndResetGame();
                return;
            }

            // Takes the service's own dictionary instance, so the decompression below rewrites the
            // service's entries as well.
            databaseMap = databaseService.DatabaseMap;
            
            SaveDatabaseToLocalStorage();

            UncompressDatabaseMap(databaseMap);
            CoroutineRunner.RunCoroutine(InitializeDatabaseComponents(databaseMap));
        }

        #region Database Initialization


        /// <summary>
        /// Loads each registered component from its entry in the given map, one per frame; the
        /// result lands in databaseComponentsSucessfulyInitialized, which ends false if any entry
        /// is missing or any load returns false or throws.
        /// </summary>
        private static IEnumerator InitializeDatabaseComponents(Dictionary<string, string> databaseMap, bool dispatchLoadCompleteOnSuccess = true, bool dispatchLoadCompleteOnFail = true)
        {
            databaseComponentsSucessfulyInitialized = true;

            var iterator = databaseComponentMap.GetEnumerator();
            bool databaseIterationSuccess = iterator.MoveNext();

            while (databaseIterationSuccess)
            {
                KeyValuePair<string, BaseDatabaseComponent> kvp = iterator.Current;
                string key = kvp.Key;

                BaseDatabaseComponent databaseComponent;
                // The key comes from this same map, so this lookup always finds the component.
                bool foundComponent = databaseComponentMap.TryGetValue(key, out databaseComponent);

                string value;
                bool foundValue = databaseMap.TryGetValue(key, out value);
                
                if (foundComponent && foundValue)
                {
					value = FileUtils.DecompressString(value);

					bool success;
					try
					{
						success = databaseComponent.LoadFromJSON(value);
					}
                    catch (Exception e)
					{
						success = false;
					}

                    if (!success)
                    {
                        DebugTools.LogWarning("Couldn't find load data from {0}", databaseComponent.Filename);    
                    }

                    databaseComponentsSucessfulyInitialized &= success;
                }
                else
                {
                    // A component with no entry in the map fails the whole initialization.
                    databaseComponentsSucessfulyInitialized = false;
                }
                
                yield return null;

                databaseIterationSuccess = iterator.MoveNext();
            }
            yield return null;

            if (databaseComponentsSucessfulyInitialized)
            {
                // Localization starts only after every component has loaded.
                Localization.InstantiateAndInitialize();
            }

            // Dispatch rules: with both flags true it always dispatches; with only the fail flag,
            // only on failure; with only the success flag, only on success; with both false,
            // never.
            if (dispatchLoadCompleteOnFail && dispatchLoadCompleteOnSuccess)
            {
                EventRelay.Dispatch(DatabaseEvent.JsonServiceLoadComplete, databaseComponentsSucessfulyInitialized);
            }
            else if (dispatchLoadCompleteOnFail && !databaseComponentsSucessfulyInitialized)
            {
                EventRelay.Dispatch(DatabaseEvent.JsonServiceLoadComplete, databaseComponentsSucessfulyInitialized);
            }
            else if (dispatchLoadCompleteOnSuccess && databaseComponentsSucessfulyInitialized)
            {
                EventRelay.Dispatch(DatabaseEvent.JsonServiceLoadComplete, databaseComponentsSucessfulyInitialized);
            }
        }
        #endregion

        /// <summary>
        /// Writes every map entry as key.json, then the three version files from
        /// cachedDatabaseVersion, which must be non-null here.
        /// </summary>
        private static void SaveDatabaseToLocalStorage()
        {
            var iterator = databaseMap.GetEnumerator();

            while (iterator.MoveNext())
            {
                KeyValuePair<string, string> kvp = iterator.Current;
                SaveLocal(kvp.Key, kvp.Value);
            }

            SaveLocal(DATABASE_VERSION, JSON.Dump(cachedDatabaseVersion.Version.ToString()));
            SaveLocal(PLATFORM_MIN_VERSION, JSON.Dump(cachedDatabaseVersion.PlatformMinVersion.ToString()));
            SaveLocal(VERSION_INFO, JSON.Dump(cachedDatabaseVersion.FileVersions, EncodeOptions.EnforceHScroll | EncodeOptions.NoTrailingNewline));
        }


        private static void SaveLocal(string filename, string contents)
        {
            DirectoryUtils.CreateIfNeeded(DATABASE_PATH);

            FileUtils.SaveStringToStorage(DATABASE_PATH, filename + ".json" , contents);
        }

        private static void UncompressDatabaseMap(Dictionary<string, string> databaseMap)
        {
            // Iterating a copy of the keys lets the loop write values back without enumerating the
            // dictionary while it changes.
            List<string> keys = databaseMap.Keys.ToList();

            foreach (string key in keys)
            {
                databaseMap[key] = FileUtils.DecompressString(databaseMap[key]);
            }
        }

		/// <summary>
		/// Holds the parsed database version, minimum app version and per-file versions; the
		/// constructor throws on an unparseable version string.
		/// </summary>
		private class DatabaseVersion
		{
			public DatabaseVersion(string version, string platformVersion, VersionInfoData versionInfo)
			{
				Version = new Version(version);
                PlatformMinVersion = new Version(platformVersion);
				FileVersions = versionInfo;
			}
            
			public Version Version { get; private set; }

            public Version PlatformMinVersion { get; private set; }

            public VersionInfoData FileVersions { get; private set; }
		}
	}


    /// <summary>
    /// fileNames and versions are parallel arrays, read by the same index.
    /// </summary>
    [Serializable]
    public class VersionInfoData
    {
        public string[] fileNames;
        public int[] versions;
        public int[] packets;
    }
}
