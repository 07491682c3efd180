// Stand-in for the PlayFab SDK's PlayFabClientAPI: an in-process server answering each call on a later frame from the title folder and the player files.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        #region Login

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => PlayFabPlayer.Login("Android", request.AndroidDeviceId, request.CreateAccount, request.InfoRequestParameters), false);
        }

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => PlayFabPlayer.Login("IOS", request.DeviceId, request.CreateAccount, request.InfoRequestParameters), false);
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => PlayFabPlayer.Login("Custom", request.CustomId, request.CreateAccount, request.InfoRequestParameters), false);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Always answers InvalidFacebookToken here, whatever the token; the SDK sends
            // request.AccessToken to PlayFab and can log in or create an account with it.
            Answer<LoginResult>(resultCallback, errorCallback, () => throw FacebookNotLoggedIn(), false);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Linking always fails the same way here, while the SDK links the given Facebook token
            // to the logged-in account.
            Answer<LinkFacebookAccountResult>(resultCallback, errorCallback, () => throw FacebookNotLoggedIn());
        }

        public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest request, Action<UnlinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Unlinking always reports AccountNotLinked here, since no Facebook link can ever be
            // made in this stub.
            Answer<UnlinkFacebookAccountResult>(resultCallback, errorCallback, () => throw new PlayFabException(PlayFabErrorCode.AccountNotLinked, "No Facebook account is linked"));
        }

        public static void GetPlayFabIDsFromFacebookIDs(GetPlayFabIDsFromFacebookIDsRequest request, Action<GetPlayFabIDsFromFacebookIDsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Always an empty list here; the SDK looks up the PlayFab accounts linked to the
            // requested Facebook ids.
            Answer(resultCallback, errorCallback, () => new GetPlayFabIDsFromFacebookIDsResult { Data = new List<PlayFabIdFacebookIdPair>() });
        }

        public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // request.AndroidDeviceId is ignored, and Unlink drops every Android link of the
            // current account, whereas the SDK unlinks the given device id, or the last one signed
            // in when none is given; the iOS and custom unlinks below ignore their ids the same
            // way.
            Answer(resultCallback, errorCallback, () => Unlink("Android", new UnlinkAndroidDeviceIDResult()));
        }

        public static void UnlinkIOSDeviceID(UnlinkIOSDeviceIDRequest request, Action<UnlinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => Unlink("IOS", new UnlinkIOSDeviceIDResult()));
        }

        public static void UnlinkCustomID(UnlinkCustomIDRequest request, Action<UnlinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => Unlink("Custom", new UnlinkCustomIDResult()));
        }

        #endregion

        #region User data

        /// <summary>
        /// No limit on keys per request is applied here, unlike the service, which refuses more
        /// than ten keys in one update; request.Permission is ignored too.
        /// </summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () =>
            {
                PlayFabPlayer player = PlayFabPlayer.Current;
                foreach (KeyValuePair<string, string> entry in request.Data ?? new Dictionary<string, string>())
                {
                    player.Data[entry.Key] = entry.Value;
                }
                request.KeysToRemove?.ForEach(key => player.Data.Remove(key));
                player.Save();
                return new UpdateUserDataResult();
            });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () =>
            {
                PlayFabPlayer player = PlayFabPlayer.Current;
                if (!string.IsNullOrEmpty(request.PlayFabId) && request.PlayFabId != player.PlayFabId)
                {
                    player = PlayFabPlayer.Load(request.PlayFabId);
                }
                return new GetUserDataResult { Data = player.GetData(request.Keys) };
            });
        }

        #endregion

        #region Title

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => new GetTitleDataResult { Data = PlayFabTitle.GetTitleData(request.Keys) });
        }

        /// <summary>
        /// The Count limit of the request is not applied here, while the SDK returns at most that
        /// many news items.
        /// </summary>
        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => new GetTitleNewsResult { News = PlayFabTitle.GetNews() });
        }

        /// <summary>
        /// CatalogVersion is ignored here; the SDK reads the named catalog, or the primary one when
        /// none is given.
        /// </summary>
        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => new GetCatalogItemsResult { Catalog = PlayFabTitle.GetCatalog() });
        }

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => new GetStoreItemsResult { Store = PlayFabTitle.GetStore(request.StoreId) });
        }

        #endregion

        #region Currencies and inventory

        /// <summary>
        /// Always allowed here, whereas the service refuses client-side currency grants unless the
        /// title setting allowing them is turned on.
        /// </summary>
        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => PlayFabPlayer.Current.ChangeCurrency(request.VirtualCurrency, PositiveAmount(request.Amount)));
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () => PlayFabPlayer.Current.ChangeCurrency(request.VirtualCurrency, -PositiveAmount(request.Amount)));
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () =>
            {
                PlayFabPlayer player = PlayFabPlayer.Current;
                return new GetUserInventoryResult { Inventory = player.Inventory, VirtualCurrency = player.VirtualCurrency };
            });
        }

        /// <summary>Buys a catalog item at its catalog price; a consumable stacks its uses on the instance already owned.</summary>
        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () =>
            {
                PlayFabPlayer player = PlayFabPlayer.Current;
                CatalogItem item = PlayFabTitle.GetCatalog().Find(catalogItem => catalogItem.ItemId == request.ItemId);
                if (item == null)
                {
                    throw new PlayFabException(PlayFabErrorCode.ItemNotFound, "No catalog item " + request.ItemId);
                }
                uint price = 0;
                // The catalog price is always the one checked; request.StoreId is ignored, while
                // the SDK prices the item from that store when one is given.
                if (request.VirtualCurrency == null || item.VirtualCurrencyPrices == null
                    || !item.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency, out price) || price != request.Price)
                {
                    throw new PlayFabException(PlayFabErrorCode.WrongPrice, request.ItemId + " does not cost " + request.Price + " " + request.VirtualCurrency);
                }
                if (player.VirtualCurrency[request.VirtualCurrency] < price)
                {
                    throw new PlayFabException(PlayFabErrorCode.InsufficientFunds, "Not enough " + request.VirtualCurrency);
                }
                player.VirtualCurrency[request.VirtualCurrency] -= (int)price;
                uint? uses = item.Consumable == null ? null : item.Consumable.UsageCount;
                ItemInstance instance = uses == null ? null : player.Inventory.Find(owned => owned.ItemId == item.ItemId);
                if (instance == null)
                {
                    instance = new ItemInstance { ItemId = item.ItemId, ItemInstanceId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
                    player.Inventory.Add(instance);
                }
                if (uses != null)
                {
                    instance.RemainingUses = (instance.RemainingUses ?? 0) + (int)uses;
                }
                player.Save();
                return new PurchaseItemResult { Items = new List<ItemInstance> { instance } };
            });
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(resultCallback, errorCallback, () =>
            {
                PlayFabPlayer player = PlayFabPlayer.Current;
                ItemInstance instance = player.Inventory.Find(owned => owned.ItemInstanceId == request.ItemInstanceId);
                if (instance == null)
                {
                    throw new PlayFabException(PlayFabErrorCode.ItemNotFound, "No item instance " + request.ItemInstanceId);
                }
                if (instance.RemainingUses == null || instance.RemainingUses < request.ConsumeCount)
                {
                    throw new PlayFabException(PlayFabErrorCode.NoRemainingUses, request.ItemInstanceId + " has not " + request.ConsumeCount + " uses left");
                }
                instance.RemainingUses -= request.ConsumeCount;
                if (instance.RemainingUses == 0)
                {
                    player.Inventory.Remove(instance);
                }
                player.Save();
                return new ConsumeItemResult { ItemInstanceId = instance.ItemInstanceId, RemainingUses = instance.RemainingUses.Value };
            });
        }

        #endregion

        #region Refused

        /// <summary>
        /// Every call fails with CloudScriptNotFound here; the SDK runs the named function on the
        /// server and returns its result.
        /// </summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer<ExecuteCloudScriptResult>(resultCallback, errorCallback, () => throw new PlayFabException(PlayFabErrorCode.CloudScriptNotFound, "This title has no cloud script " + request.FunctionName));
        }

        public static void ExecuteCloudScript<TOut>(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            ExecuteCloudScript(request, resultCallback, errorCallback, customData, extraHeaders);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Every receipt is refused here; the SDK has the store check it and grants the
            // matching catalog items when it is valid.
            Answer<ValidateGooglePlayPurchaseResult>(resultCallback, errorCallback, () => throw new PlayFabException(PlayFabErrorCode.InvalidReceipt, "Receipt refused"));
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer<ValidateIOSReceiptResult>(resultCallback, errorCallback, () => throw new PlayFabException(PlayFabErrorCode.InvalidReceipt, "Receipt refused"));
        }

        #endregion

        /// <summary>
        /// customData and extraHeaders never reach this point; the SDK sends the headers with its
        /// request and puts customData on the result or error it hands back.
        /// </summary>
        private static void Answer<TResult>(Action<TResult> resultCallback, Action<PlayFabError> errorCallback, Func<TResult> compute, bool loginNeeded = true)
        {
            PlayFabHttp.Enqueue(() =>
            {
                TResult result;
                try
                {
                    if (loginNeeded)
                    {
                        PlayFabPlayer.CheckLoggedIn();
                    }
                    result = compute();
                }
                catch (PlayFabException refusal)
                {
                    errorCallback?.Invoke(refusal.Error);
                    return;
                }
                resultCallback?.Invoke(result);
            });
        }

        private static TResult Unlink<TResult>(string loginKind, TResult result)
        {
            PlayFabPlayer.Unlink(loginKind);
            return result;
        }

        private static int PositiveAmount(int amount)
        {
            if (amount <= 0)
            {
                throw new PlayFabException(PlayFabErrorCode.InvalidParams, "Amount must be positive");
            }
            return amount;
        }

        private static PlayFabException FacebookNotLoggedIn()
        {
            return new PlayFabException(PlayFabErrorCode.InvalidFacebookToken, "Facebook is not logged in");
        }
    }
}
