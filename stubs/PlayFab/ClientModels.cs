// Stand-in for the PlayFab SDK's PlayFab.ClientModels: the request and result classes the game uses (public fields, as in the SDK).
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// Only Private is defined here, while PlayFab's UserDataPermission also has Public.
    /// </summary>
    public enum UserDataPermission
    {
        Private
    }

    /// <summary>
    /// Holds only three of the SDK's request flags. The real class also has others, such as flags
    /// for the player profile and statistics.
    /// </summary>
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserInventory;
        public bool GetUserVirtualCurrency;
        public bool GetUserData;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public List<ItemInstance> UserInventory;
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, UserDataRecord> UserData;
    }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public string OS;
        public string AndroidDevice;
        public bool? CreateAccount;
        public string TitleId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithIOSDeviceIDRequest
    {
        public string DeviceId;
        public string OS;
        public string DeviceModel;
        public bool? CreateAccount;
        public string TitleId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool? CreateAccount;
        public string TitleId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithFacebookRequest
    {
        public string AccessToken;
        public bool? CreateAccount;
        public string TitleId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    /// <summary>
    /// The SDK's LoginResult also carries the session ticket, which this stub does not have.
    /// </summary>
    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult
    {
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
        public string PlayFabId;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class GetTitleDataRequest
    {
        public List<string> Keys;
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }

    public class GetTitleNewsRequest
    {
    }

    public class GetTitleNewsResult
    {
        public List<TitleNewsItem> News;
    }

    public class TitleNewsItem
    {
        public string NewsId;
        public string Title;
        public string Body;
        public DateTime Timestamp;
    }

    public class AddUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class SubtractUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class ModifyUserVirtualCurrencyResult
    {
        public string VirtualCurrency;
        public int BalanceChange;
        public int Balance;
    }

    public class GetUserInventoryRequest
    {
    }

    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }

    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public int? RemainingUses;
    }

    public class GetCatalogItemsRequest
    {
    }

    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog;
    }

    public class CatalogItem
    {
        public string ItemId;
        public string CustomData;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public CatalogItemConsumableInfo Consumable;
        public CatalogItemBundleInfo Bundle;
        public CatalogItemContainerInfo Container;
    }

    public class CatalogItemConsumableInfo
    {
        public uint? UsageCount;
    }

    public class CatalogItemBundleInfo
    {
    }

    public class CatalogItemContainerInfo
    {
    }

    public class GetStoreItemsRequest
    {
        public string StoreId;
    }

    public class GetStoreItemsResult
    {
        public List<StoreItem> Store;
    }

    public class StoreItem
    {
        public string ItemId;
    }

    public class PurchaseItemRequest
    {
        public string ItemId;
        public int Price;
        public string VirtualCurrency;
    }

    public class PurchaseItemResult
    {
        public List<ItemInstance> Items;
    }

    public class ConsumeItemRequest
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    public class ConsumeItemResult
    {
        public string ItemInstanceId;
        public int RemainingUses;
    }

    public class GetPlayFabIDsFromFacebookIDsRequest
    {
        public List<string> FacebookIDs;
    }

    public class GetPlayFabIDsFromFacebookIDsResult
    {
        public List<PlayFabIdFacebookIdPair> Data;
    }

    public class PlayFabIdFacebookIdPair
    {
        public string FacebookId;
        public string PlayFabId;
    }

    public class LinkFacebookAccountRequest
    {
        public string AccessToken;
        public bool? ForceLink;
    }

    public class LinkFacebookAccountResult
    {
    }

    public class UnlinkFacebookAccountRequest
    {
    }

    public class UnlinkFacebookAccountResult
    {
    }

    public class UnlinkAndroidDeviceIDRequest
    {
    }

    public class UnlinkAndroidDeviceIDResult
    {
    }

    public class UnlinkIOSDeviceIDRequest
    {
    }

    public class UnlinkIOSDeviceIDResult
    {
    }

    public class UnlinkCustomIDRequest
    {
    }

    public class UnlinkCustomIDResult
    {
    }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
    }

    public class ExecuteCloudScriptResult
    {
    }

    public class ValidateGooglePlayPurchaseRequest
    {
        public string ReceiptJson;
        public string Signature;
        public string CurrencyCode;
        public uint? PurchasePrice;
    }

    public class ValidateGooglePlayPurchaseResult
    {
    }

    public class ValidateIOSReceiptRequest
    {
        public string ReceiptData;
        public string CurrencyCode;
        public int PurchasePrice;
    }

    public class ValidateIOSReceiptResult
    {
    }
}
