namespace Evrivik.Core.Social.Playfab
{
    using PlayFab;
    using PlayFab.ClientModels;
    using System;
    using System.Collections.Generic;
    using Evrivik.Core.ConnectionMonitor;
    using Evrivik.Core.Debugging;
    using Evrivik.Core.Dispatcher;
    using Evrivik.Core.Events;
    using Evrivik.Core.Singleton;
    using Evrivik.Core.Utils;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Social;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
    using UnityEngine;

    public class PlayfabManager : BaseSingleton<PlayfabManager>, IEventObserver
    {
        public event Action LoginSuccess;
        public event Action LoginFailure;

        public const string StoreID = "Dev_Store";

        private const string DEVICE_ID_KEY = "DeviceId";
        private const float LOGIN_RETRY_FIRST_DELAY = 1f;
        private const float LOGIN_RETRY_MAX_DELAY = 60f;

        public string PlayFabId { get; private set; }
        public bool IsNewPlayer { get; private set; }
        public bool HasUploadedNewSaves { get; set; }
        public bool IsAttemptingLogin { get; private set; }

        public bool IsLoggedIn { get { return !string.IsNullOrEmpty(this.PlayFabId); } }

        public PlayfabInitialValues InitialValues { get; private set; }

        private string TitleId { get { return PlayFabSettings.TitleId; } }

        private BaseRequestDispatcher dispatcher; 
        private GetPlayerCombinedInfoRequestParams infoRequestParams;
        private float loginRetryDelay = LOGIN_RETRY_FIRST_DELAY;

        public void Initialize(BaseRequestDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;

            this.infoRequestParams = new GetPlayerCombinedInfoRequestParams
            {
                GetUserInventory = true,
                GetUserVirtualCurrency = true,
                GetUserData = true
            };

            this.Login();

            base.Initialize();
        }

        public void UploadSavefile(string saveFilename, string jsonString)
        {
            var saveMap = new Dictionary<string, string> { { saveFilename, jsonString } };
            this.UploadSaveFiles(saveMap);
        }

        public void UploadSaveFiles(Dictionary<string, string> saveDataMap, UserDataPermission permission 
            = UserDataPermission.Private)
        {
            var request =
                new PlayFabRequestContainer<UpdateUserDataRequest, UpdateUserDataResult>(needsInternetConnection: true)
                {
                    Request = new UpdateUserDataRequest { Permission = permission, Data = saveDataMap },
                    SuccessCallback = this.OnUploadSuccess,
                    FailureCallback = this.OnUploadFailure
                };
            request.Endpoint += PlayFabClientAPI.UpdateUserData;
            this.dispatcher.Enqueue(request);
        }

        public void GetSaveFiles(List<string> saveNames, Action<GetUserDataResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<GetUserDataRequest, GetUserDataResult>(needsInternetConnection: false)
                {
                    Request = new GetUserDataRequest { Keys = saveNames, PlayFabId = this.PlayFabId },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                    CustomData = customData,
                    ExtraHeaders = extraHeaders
                };
            request.Endpoint += PlayFabClientAPI.GetUserData;
            this.dispatcher.Enqueue(request);
        }

        public void DeleteSaveFiles(List<string> saveNames, Action<UpdateUserDataResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<
                    UpdateUserDataRequest,
                    UpdateUserDataResult>(needsInternetConnection: false)
                {
                    Request = new UpdateUserDataRequest { KeysToRemove = saveNames },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                    CustomData = customData,
                    ExtraHeaders = extraHeaders
                };
            request.Endpoint += PlayFabClientAPI.UpdateUserData;
            this.dispatcher.Enqueue(request);
        }

        public void GetDatabaseFiles(List<string> dbFileNames, Action<GetTitleDataResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<
                    GetTitleDataRequest,
                    GetTitleDataResult>(needsInternetConnection: false)
                {
                    Request = new GetTitleDataRequest { Keys = dbFileNames },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                    CustomData = customData,
                    ExtraHeaders = extraHeaders
                };
            request.Endpoint += PlayFabClientAPI.GetTitleData;
            this.dispatcher.Enqueue(request);
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is ConnectionEvent && (ConnectionEvent)gameEvent == ConnectionEvent.ConnectionRegained)
            {
                EventRelay.Unregister(this, typeof(ConnectionEvent));
                this.Login();
            }
        }

        public void GetMessageOfTheDay(Action<GetTitleNewsResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<GetTitleNewsRequest, GetTitleNewsResult>(needsInternetConnection: false)
                {
                    Request = new GetTitleNewsRequest(),
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                    CustomData = customData,
                    ExtraHeaders = extraHeaders
                };
            request.Endpoint += PlayFabClientAPI.GetTitleNews;
            this.dispatcher.Enqueue(request);
        }

        public void AddCurrency(CurrencyType currency, int amount, Action<ModifyUserVirtualCurrencyResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            if (amount <= 0)
                return;

            var request =
                 new PlayFabRequestContainer<
                     AddUserVirtualCurrencyRequest,
                     ModifyUserVirtualCurrencyResult>(needsInternetConnection: false)
                 {
                     Request = new AddUserVirtualCurrencyRequest { VirtualCurrency = currency.ToString(), Amount = amount },
                     SuccessCallback = successCallback,
                     FailureCallback = errorCallback,
                     CustomData = customData,
                     ExtraHeaders = extraHeaders
                 };
            request.Endpoint += PlayFabClientAPI.AddUserVirtualCurrency;
            this.dispatcher.Enqueue(request);
        }

        public void SubtractCurrency(CurrencyType currency, int amount, Action<ModifyUserVirtualCurrencyResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            if (amount <= 0)
                return;

            var request =
                new PlayFabRequestContainer<
                    SubtractUserVirtualCurrencyRequest,
                    ModifyUserVirtualCurrencyResult>(needsInternetConnection: false)
                {
                    Request = new SubtractUserVirtualCurrencyRequest { VirtualCurrency = currency.ToString(), Amount = amount },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                    CustomData = customData,
                    ExtraHeaders = extraHeaders
                };
            request.Endpoint += PlayFabClientAPI.SubtractUserVirtualCurrency;
            this.dispatcher.Enqueue(request);
        }

        public void GetUserInventory(Action<GetUserInventoryResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<GetUserInventoryRequest, GetUserInventoryResult>(needsInternetConnection: false)
                {
                    Request = new GetUserInventoryRequest(),
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                };
            request.Endpoint += PlayFabClientAPI.GetUserInventory;
            this.dispatcher.Enqueue(request);
        }

        public void GetCatalog(Action<GetCatalogItemsResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<GetCatalogItemsRequest, GetCatalogItemsResult>(needsInternetConnection: false)
                {
                    Request = new GetCatalogItemsRequest(),
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                };

            request.Endpoint += PlayFabClientAPI.GetCatalogItems;
            this.dispatcher.Enqueue(request);
        }

        public void GetStoreItems(Action<GetStoreItemsResult> successCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<GetStoreItemsRequest, GetStoreItemsResult>(needsInternetConnection: false)
                {
                    Request = new GetStoreItemsRequest { StoreId = StoreID },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                };

            request.Endpoint += PlayFabClientAPI.GetStoreItems;
            this.dispatcher.Enqueue(request);
        }

        public void AddToInventory(int cardId, int price, Action<PlayFabError> errorCallback, 
            Action<PurchaseItemResult> successCallback = null, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<PurchaseItemRequest, PurchaseItemResult>(needsInternetConnection: false)
                {
                    Request = new PurchaseItemRequest
                    {
                        ItemId = cardId.ToString(),
                        Price = price,
                        VirtualCurrency = CurrencyType.CO.ToString()
                    },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback
                };
            request.Endpoint += PlayFabClientAPI.PurchaseItem;
            this.dispatcher.Enqueue(request);
        }

        public void RemoveFromInventory(string playfabItemInstanceId, int consumeCount, Action<PlayFabError> errorCallback, 
            Action<ConsumeItemResult> successCallback = null, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<ConsumeItemRequest, ConsumeItemResult>(needsInternetConnection: false)
                {
                    Request = new ConsumeItemRequest { ItemInstanceId = playfabItemInstanceId, ConsumeCount = consumeCount },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback
                };
            request.Endpoint += PlayFabClientAPI.ConsumeItem;
            this.dispatcher.Enqueue(request);
        }

        public void GetPlayfabIdsFromFacebookId(List<string> facebookIds, Action<GetPlayFabIDsFromFacebookIDsResult> successCallback, Action<PlayFabError> errorCallback)
        {
            var request =
                new PlayFabRequestContainer<GetPlayFabIDsFromFacebookIDsRequest, GetPlayFabIDsFromFacebookIDsResult>(false)
                {
                    Request = new GetPlayFabIDsFromFacebookIDsRequest { FacebookIDs = facebookIds },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback
                };
            request.Endpoint += PlayFabClientAPI.GetPlayFabIDsFromFacebookIDs;
            this.dispatcher.Enqueue(request);
        }

        public void LinkFacebookAcount(string tokenId, bool forceLink, Action<LinkFacebookAccountResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<
                    LinkFacebookAccountRequest,
                    LinkFacebookAccountResult>(needsInternetConnection: false)
                {
                    Request = new LinkFacebookAccountRequest { AccessToken = tokenId, ForceLink = forceLink },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback
                };
            request.Endpoint += PlayFabClientAPI.LinkFacebookAccount;
            this.dispatcher.Enqueue(request);
        }

        public void UnlinkFacebookAcount(Action<UnlinkFacebookAccountResult> successCallback,
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<
                    UnlinkFacebookAccountRequest,
                    UnlinkFacebookAccountResult>(needsInternetConnection: false)
                {
                    Request = new UnlinkFacebookAccountRequest(),
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback
                };
            request.Endpoint += PlayFabClientAPI.UnlinkFacebookAccount;
            this.dispatcher.Enqueue(request);
        }

        public void UnlinkPlatformId(Action successCallback, Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
#if UNITY_IOS
            this.UnlinkIosDeviceId(
                result => { successCallback.SafeInvoke(); }, 
                errorCallback, 
                customData, 
                extraHeaders);
#elif UNITY_ANDROID
            this.UnlinkAndroidDeviceId(
                result => { successCallback.SafeInvoke(); }, 
                errorCallback, 
                customData, 
                extraHeaders);
#endif
        }

        public void ExecuteCloudScript(string functionName, object parameter, 
            Action<ExecuteCloudScriptResult> successCallback, Action<PlayFabError> errorCallback, 
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<
                    ExecuteCloudScriptRequest,
                    ExecuteCloudScriptResult>(needsInternetConnection: false)
                {
                    Request = new ExecuteCloudScriptRequest { FunctionName = functionName, FunctionParameter = parameter },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                    CustomData = customData,
                    ExtraHeaders = extraHeaders
                };
            request.Endpoint += PlayFabClientAPI.ExecuteCloudScript;
            this.dispatcher.Enqueue(request);
        }

        public void ExecuteCloudScript<TResult>(string functionName, object parameter, Action<ExecuteCloudScriptResult> successCallback, 
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<
                    ExecuteCloudScriptRequest,
                    ExecuteCloudScriptResult>(needsInternetConnection: false)
                {
                    Request = new ExecuteCloudScriptRequest { FunctionName = functionName, FunctionParameter = parameter },
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                    CustomData = customData,
                    ExtraHeaders = extraHeaders
                };
            request.Endpoint += PlayFabClientAPI.ExecuteCloudScript<TResult>;
            this.dispatcher.Enqueue(request);
        }

        public void Login()
        {
            if (SocialPlatformManager.Instance.IsLoggedIn)
            {
                this.FaceBookLogin();
                return;
            }

            this.DeviceLogin();
        }

        private void DeviceLogin()
        {
            this.IsAttemptingLogin = true;

            var deviceId = PlayerPrefs.GetString(DEVICE_ID_KEY);
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = SystemInfo.deviceUniqueIdentifier;
                PlayerPrefs.SetString(DEVICE_ID_KEY, deviceId);
            }

#if UNITY_ANDROID
            this.LoginAndroid(deviceId);
#elif UNITY_IOS
            this.LoginIOS(deviceId);
#else
            this.LoginOther(deviceId);
#endif
        }

        public void ShowPlayFabErrorPopupAndResetGame()
        {
            City.Instance.ShowPopupAndResetGame(GameDialogDescriptors.FailedToConnectToBackend);
        }

        [System.Diagnostics.Conditional("UNITY_ANDROID")]
        private void UnlinkAndroidDeviceId(Action<UnlinkAndroidDeviceIDResult> successCallback, 
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<UnlinkAndroidDeviceIDRequest, UnlinkAndroidDeviceIDResult>(needsInternetConnection: false)
                {
                    Request = new UnlinkAndroidDeviceIDRequest(),
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback,
                };
            request.Endpoint += PlayFabClientAPI.UnlinkAndroidDeviceID;
            this.dispatcher.Enqueue(request);
        }

        [System.Diagnostics.Conditional("UNITY_IOS")]
        private void UnlinkIosDeviceId(Action<UnlinkIOSDeviceIDResult> successCallback, 
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<UnlinkIOSDeviceIDRequest, UnlinkIOSDeviceIDResult>(needsInternetConnection: false)
                {
                    Request = new UnlinkIOSDeviceIDRequest(),
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback
                };
            request.Endpoint += PlayFabClientAPI.UnlinkIOSDeviceID;
            this.dispatcher.Enqueue(request);
        }

        private void UnlinkCustomId(Action<UnlinkCustomIDResult> successCallback, 
            Action<PlayFabError> errorCallback, object customData = null,
            Dictionary<string, string> extraHeaders = null)
        {
            var request =
                new PlayFabRequestContainer<UnlinkCustomIDRequest, UnlinkCustomIDResult>(needsInternetConnection: false)
                {
                    Request = new UnlinkCustomIDRequest(),
                    SuccessCallback = successCallback,
                    FailureCallback = errorCallback
                };
            request.Endpoint += PlayFabClientAPI.UnlinkCustomID;
            this.dispatcher.Enqueue(request);
        }

        private void FaceBookLogin()
        {
            var request =
                new PlayFabRequestContainer<LoginWithFacebookRequest, LoginResult>(needsInternetConnection: false)
                {
                    Request = new LoginWithFacebookRequest
                    {
                        AccessToken = SocialPlatformManager.Instance.AccessToken.TokenString, 
                        TitleId = TitleId,
                        CreateAccount = false, 
                        InfoRequestParameters = this.infoRequestParams
                    },
                    SuccessCallback = this.OnLoginSuccess,
                    FailureCallback = this.OnLoginFailure
                };
            request.Endpoint += PlayFabClientAPI.LoginWithFacebook;
            this.dispatcher.Enqueue(request);
        }

        [System.Diagnostics.Conditional("UNITY_ANDROID")]
        private void LoginAndroid(string deviceId)
        {
            var request =
                new PlayFabRequestContainer<LoginWithAndroidDeviceIDRequest, LoginResult>(needsInternetConnection: false)
                {
                    Request = new LoginWithAndroidDeviceIDRequest
                    {
                        AndroidDeviceId = deviceId,
                        OS = SystemInfo.operatingSystem,
                        AndroidDevice = SystemInfo.deviceModel,
                        CreateAccount = true, 
                        TitleId = TitleId,
                        InfoRequestParameters = this.infoRequestParams
                    },
                    SuccessCallback = this.OnLoginSuccess,
                    FailureCallback = this.OnLoginFailure
                };
            request.Endpoint += PlayFabClientAPI.LoginWithAndroidDeviceID;
            this.dispatcher.Enqueue(request);
        }

        [System.Diagnostics.Conditional("UNITY_IOS")]
        private void LoginIOS(string deviceId)
        {
            var request =
                new PlayFabRequestContainer<LoginWithIOSDeviceIDRequest, LoginResult>(needsInternetConnection: false)
                {
                    Request = new LoginWithIOSDeviceIDRequest
                    {
                        DeviceId = deviceId,
                        OS = SystemInfo.operatingSystem,
                        DeviceModel = SystemInfo.deviceModel,
                        CreateAccount = true,
                        TitleId = TitleId,
                        InfoRequestParameters = this.infoRequestParams
                    },
                    SuccessCallback = this.OnLoginSuccess,
                    FailureCallback = this.OnLoginFailure
                };
            request.Endpoint += PlayFabClientAPI.LoginWithIOSDeviceID;
            this.dispatcher.Enqueue(request);
        }

        private void LoginOther(string deviceId)
        {
            var request =
                new PlayFabRequestContainer<LoginWithCustomIDRequest, LoginResult>(needsInternetConnection: false)
                {
                    Request = new LoginWithCustomIDRequest
                    {
                        CustomId = deviceId,
                        CreateAccount = true,
                        InfoRequestParameters = this.infoRequestParams,
                        TitleId = TitleId
                    },
                    SuccessCallback = this.OnLoginSuccess,
                    FailureCallback = this.OnLoginFailure
                };
            request.Endpoint += PlayFabClientAPI.LoginWithCustomID;
            this.dispatcher.Enqueue(request);
        }

        private void OnLoginSuccess(LoginResult result)
        {
            this.IsAttemptingLogin = false;
            this.loginRetryDelay = LOGIN_RETRY_FIRST_DELAY;

            this.PlayFabId = result.PlayFabId;
            this.IsNewPlayer = result.NewlyCreated;

            this.InitialValues = new PlayfabInitialValues(result);

            this.LoginSuccess.SafeInvoke();
        }

        private void OnLoginFailure(PlayFabError error)
        {
            DebugTools.LogError(error.GenerateErrorReport());

            this.IsAttemptingLogin = false;

            this.LoginFailure.SafeInvoke();

            var isConnected = ConnectionMonitor.Instance.GetLastInternetConnectionCheckResult();
            if (isConnected)
            {
                DebugTools.LogError("Something went wrong when logging into Playfab.\n {0}",
                    error.GenerateErrorReport());
                CoroutineRunner.DelayedInvokation(this.DeviceLogin, this.loginRetryDelay);
                this.loginRetryDelay = Mathf.Min(this.loginRetryDelay * 2f, LOGIN_RETRY_MAX_DELAY);
            }
            else
            {
                DebugTools.LogError("Cannot log into Playfab when there is no internet connection.");
                EventRelay.Register(this, typeof(ConnectionEvent));
            }
        }

        private void OnUploadSuccess(UpdateUserDataResult result)
        {
        }

        private void OnUploadFailure(PlayFabError error)
        {
        }
    }
}
