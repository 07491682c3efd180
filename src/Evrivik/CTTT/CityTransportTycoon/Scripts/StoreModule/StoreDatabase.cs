/*
 * Holds the store's items keyed by item id and fills them from PlayFab. InitializeDatabase
 * requests the store asynchronously; on success, each PlayFab store item is matched by ItemId to a
 * catalog bundle from GameDatabase, and the bundle's CustomData JSON is parsed into a StoreItem.
 * Until that callback runs, lookups find nothing, and a failed request is only logged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evrivik.Core.Debugging;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using PlayFab;
using PlayFab.ClientModels;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule
{
    public class StoreDatabase
    {
        private readonly Dictionary<string, Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem> database;

        public StoreDatabase()
        {
            database = new Dictionary<string, Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem>();
        }

        public void InitializeDatabase()
        {
            BaseSingleton<PlayfabManager>.Instance.GetStoreItems(OnGetStoreItemsSuccess, OnServiceLoadFailure, null, null);
        }

        private void OnGetStoreItemsSuccess(GetStoreItemsResult result)
        {
            List<Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem> items = new List<Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem>();

            // Items with no matching bundle or with empty CustomData are logged and skipped, so
            // the database can hold fewer items than the PlayFab store lists.
            foreach (PlayFab.ClientModels.StoreItem storeItem in result.Store)
            {
                ReadOnlyCollection<CatalogItem> bundleList = BaseSingleton<GameDatabase>.Instance.GetCatalogBundles();
                CatalogItem catalogBundle = null;
                foreach (CatalogItem bundle in bundleList)
                {
                    if (bundle.ItemId == storeItem.ItemId)
                    {
                        catalogBundle = bundle;
                        break;
                    }
                }
                if (catalogBundle != null)
                {
                    Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem item = this.ConvertJsonToObject<Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem>(catalogBundle.CustomData);
                    if (item != null)
                    {
                        // The id comes from the bundle rather than the JSON, so the dictionary key
                        // equals the PlayFab item id that Store.OnPurchaseSuccess looks up.
                        item.ItemId = catalogBundle.ItemId;
                        items.Add(item);
                    }
                    else
                    {
                        DebugTools.LogError("No custom data for Bundle ID: {0}", catalogBundle.ItemId);
                    }
                }
                else
                {
                    DebugTools.LogError("No corresponding Bundle for Store Item ID: {0}", storeItem.ItemId);
                }
            }

            foreach (Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem item in items)
            {
                AddToDatabase(item);
            }
        }

        private T ConvertJsonToObject<T>(string jsonString)
        {
            // Null or empty JSON returns default, which is null for StoreItem, without reaching
            // the TinyJSON parser.
            if (string.IsNullOrEmpty(jsonString))
            {
                return default(T);
            }

            var jsonWrapper = TinyJSON.JSON.Load(jsonString);

            return jsonWrapper.Make<T>();
        }
        private void OnServiceLoadFailure(PlayFabError error)
        {
            DebugTools.LogError(error.GenerateErrorReport());
        }

        public List<Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem> GetStoreItems()
        {
            // Returns a new list on each call, so callers may change it without affecting the
            // dictionary.
            return database.Values.ToList();
        }

        public Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem GetStoreItem(string itemId)
        {
            Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem storeItem;
            // Leaves storeItem null when the id is absent; a null id makes the dictionary throw
            // ArgumentNullException.
            database.TryGetValue(itemId, out storeItem);
            return storeItem;
        }

        private void AddToDatabase(Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule.StoreItem item)
        {
            // For duplicate ids, the first item added is kept and later ones are ignored.
            if (!database.ContainsKey(item.ItemId))
            {
                database.Add(item.ItemId, item);
            }
        }
    }
}
