/*
 * Fills a CatalogDatabaseFile from the PlayFab catalog service instead of from a JSON file.
 * LoadFromService runs the base load step and then requests the catalog, passing
 * OnGetCatalogSuccess and OnServiceLoadFailure as callbacks. The success handler sorts each
 * catalog item into bundles, containers or card items, and it validates card items one at a time.
 * Load completion is signalled whether or not every item was accepted.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.Debugging;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using PlayFab;
using PlayFab.ClientModels;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class CatalogDatabaseComponent : BaseDatabaseComponent
    {
        public CatalogDatabaseComponent() : base(true)
        {
        }

        /// <summary>
        /// The as-cast yields null when Data is not a CatalogDatabaseFile, which includes the case
        /// where a rejected card item has set Data to null.
        /// </summary>
        public CatalogDatabaseFile TypedData
        {
            get => Data as CatalogDatabaseFile;
        }

        public override string Filename => throw new NotImplementedException();

        public override LoadType LoadType
        {
            get => LoadType.Service;
        }

        public override bool LoadFromJSON(string jsonString)
        {
            throw new NotImplementedException();
        }

        protected override Type DataType
        {
            get => typeof(CatalogDatabaseFile);
        }

        public override void LoadFromService(Action callback)
        {
            base.LoadFromService(callback);
            
            PlayfabManager.Instance.GetCatalog(OnGetCatalogSuccess, OnServiceLoadFailure);
        }

        private void OnGetCatalogSuccess(GetCatalogItemsResult result)
        {
            // A fresh file replaces earlier data, so loading again does not append to the previous
            // catalog.
            Data = new CatalogDatabaseFile();
            
            // Process catalog items
            foreach (var item in result.Catalog)
            {
                // Bundle is checked before Container, so an item that has both goes only to
                // Bundles.
                if (item.Bundle != null)
                {
                    // Store Bundles
                    AddItemToBundles(item);
                    continue;
                }

                if (item.Container != null)
                {
                    // Store Containers
                    AddItemToContainers(item);
                    continue;
                }

                // Everything else is a direct item
                var isSuccess = AddItemToItems(item);
                // One rejected card item throws away everything gathered so far. Data becomes null
                // and the remaining items are not read.
                if (!isSuccess)
                {
                    Data = null;
                    break;
                }
            }
            
            // This runs on both the complete path and the aborted path, so listeners must test
            // TypedData for null to tell the two apart.
            InvokeLoadComplete();
        }

        // Specific helper to do more data validation individually per-item
        private bool AddItemToItems(CatalogItem item)
        {
            // The custom data is deserialized before the id is checked. For an ItemId of "42" with
            // valid JSON, the CardData gets uid 42 and is stored under key 42. An ItemId of "A7"
            // fails the parse, logs an error and returns false.
            var data = ConvertJsonToObject<CardData>(item.CustomData);
            var itemId = int.TryParse(item.ItemId, out var id);
            if (!itemId)
            {
                DebugTools.LogError($"Got a catalog item with an ID that's not an int");
                return false;
            }
            if (data == null)
            {
                DebugTools.LogError($"Got a catalog item with missing or invalid custom data");
                return false;
            }
            data.uid = id;
            
            TypedData.Items.Add(id, data);
            return true;
        }

        private void AddItemToBundles(CatalogItem item)
        {
            TypedData.Bundles.Add(item);
        }

        private void AddItemToContainers(CatalogItem item)
        {
            TypedData.Containers.Add(item);
        }
    }
}
