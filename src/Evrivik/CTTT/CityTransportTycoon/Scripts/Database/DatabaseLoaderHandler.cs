/*
 * Drives the start-up load of static game data and reports when it is done. Load prepares the
 * database and localization singletons, queues the caller's callback on DatabaseLoadFinished, and
 * starts the cached load now, after a pending PlayFab login, or not at all. DatabaseLoader then
 * reports each stage through the event relay, and HandleEvent picks the next step: a version check
 * or full fetch from the service, initialization of service components, an error dialog, or the
 * finish event. Store URLs are fetched alongside so a forced-update dialog can send the player to
 * the store before closing the game.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using PlayFab.ClientModels;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core;
using Evrivik.Core.Database;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database {
    public class DatabaseLoaderHandler : IEventObserver {
        /// <summary>
        /// Raised when loading ends by either path: at the local load when the cloud is off, or
        /// when the system service load completes.
        /// </summary>
        public event Action DatabaseLoadFinished;

        private string StoreUrl { get { return googlePlayUrl; } }

        private const string ITUNES_URL = "ItunesUrl";
        private const string GOOGLE_PLAY_URL = "GooglePlayUrl";

        private readonly Type[] relayEventTypes = { typeof (DatabaseEvent) };
        private readonly List<string> storeUrls = new List<string> { ITUNES_URL, GOOGLE_PLAY_URL };

        private bool getDatabaseFromCloud;
        private string itunesUrl;
        private string googlePlayUrl;

        public DatabaseLoaderHandler(bool getDatabaseFromCloud) {
            EventRelay.Register(this, relayEventTypes);
            this.getDatabaseFromCloud = getDatabaseFromCloud;
        }

        ~DatabaseLoaderHandler() {
            EventRelay.Unregister(this, relayEventTypes);
        }

        /// <summary>
        /// The cast assumes the relay delivers only DatabaseEvent values, matching the one type
        /// registered in the constructor; the bool payloads report whether the server was
        /// reachable.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data) {
            switch ((DatabaseEvent)gameEvent) {
                case DatabaseEvent.LocalLoadComplete:
                    // With the cloud off, the local load is final and none of the service steps
                    // are started.
                    if(!getDatabaseFromCloud) {
                        DatabaseLoadFinished.SafeInvoke();
                        return;
                    }

                    GetStoreUrl();

                    // The payload must be a boxed bool or this cast throws; true leads to a
                    // version check, false falls back to fetching the whole database.
                    bool serverOnline = (bool)data;
                    if(serverOnline) {
                        DatabaseLoader.TryLoadDatabaseVersionFromService();
                    } else {
                        DebugTools.LogError("Could not load DB from local storage.  Fetching everything from PlayFab.");
                        DatabaseLoader.TryLoadCompleteDatabaseFromService();
                    }
                    break;

                case DatabaseEvent.ServiceVersionLoadComplete:
                    // Reuses the serverOnline variable declared in the first case, since all
                    // switch sections share one scope; only the offline result acts here.
                    serverOnline = (bool)data;
                    if(!serverOnline) {
                        ShowConnectionErrorPopup();
                    }
                    break;

                case DatabaseEvent.JsonServiceLoadComplete:
                    serverOnline = (bool)data;
                    if(!serverOnline) {
                        ShowConnectionErrorPopup();
                    } else {
                        DatabaseLoader.InitializeServiceComponents();
                    }
                    break;

                case DatabaseEvent.SystemServiceLoadComplete:
                    DatabaseLoadFinished.SafeInvoke();
                    break;

                case DatabaseEvent.ForceUpdate:
                    ShowAppVersionTooLowErrorPopup();
                    break;
            }
        }

        public void Load(Action callback) {
            BaseSingleton<GameDatabase>.Instance.InitializeDatabaseComponents();
            BaseSingleton<Localization>.Instantiate();

            if(callback != null) {
                DatabaseLoadFinished += callback;
            }

            // Loading waits for login: when logged in it starts now, during a login attempt it
            // starts on success or skips the version step on failure, and with no login it skips
            // at once.
            if(BaseSingleton<PlayfabManager>.Instance.IsLoggedIn) {
                DatabaseLoader.StartTryLoadCachedDatabase();
            } else if(BaseSingleton<PlayfabManager>.Instance.IsAttemptingLogin) {
                BaseSingleton<PlayfabManager>.Instance.LoginSuccess += DatabaseLoader.StartTryLoadCachedDatabase;
                BaseSingleton<PlayfabManager>.Instance.LoginFailure += DatabaseLoader.SkipLoadDatabaseVersion;
            } else {
                DatabaseLoader.SkipLoadDatabaseVersion();
            }
        }

        private void GetStoreUrl() {
            BaseSingleton<PlayfabManager>.Instance.GetDatabaseFiles(storeUrls, OnGetStoreUrlSuccess, OnGetStoreUrlFailure);
        }

        private void OnGetStoreUrlSuccess(GetTitleDataResult obj) {
            // TryGetValue sets the field to null when the key is missing, which leaves StoreUrl
            // empty so the update dialog's button only closes the game.
            obj.Data.TryGetValue(ITUNES_URL, out itunesUrl);
            obj.Data.TryGetValue(GOOGLE_PLAY_URL, out googlePlayUrl);
        }

        private void OnGetStoreUrlFailure(PlayFab.PlayFabError obj) {
        }

        private void ShowConnectionErrorPopup() {
            ViewManager.Instance.AddView(View.GameDialog, GameDialogDescriptors.FailedToConnectToBackend);
        }

        private void ShowAppVersionTooLowErrorPopup() {
            // The close button is disabled, and the accept callback opens the store when a URL is
            // known and then closes the game either way.
            GameDialogData gameDialogData = new GameDialogData(null) {
                message = BaseSingleton<Localization>.Instance.GetLocalizedString("error__app_version_too_low_description"),
                title = BaseSingleton<Localization>.Instance.GetLocalizedString("error__app_version_too_low_title"),
                acceptButtonString = BaseSingleton<Localization>.Instance.GetLocalizedString("error__app_version_too_low_button"),
                acceptButtonCallback = data => {
                    if(!string.IsNullOrEmpty(StoreUrl)) {
                        UnityEngine.Application.OpenURL(StoreUrl);
                    }
                    GameManager.CloseGame(string.Empty, string.Empty);
                },
                closeButtonEnabled = false
            };

            ViewManager.Instance.AddView(View.GameDialog, gameDialogData);
        }
    }
}
