/*
 * Keeps the player's card inventory in step with a PlayFab inventory, building save data from the
 * service on load and sending add and remove requests afterwards. Loading replaces SaveData with
 * cards grouped by numeric item id and then signals that the load is complete. Each add or remove
 * raises a pending count that its success or failure callback lowers. HasFinishedUpdating fires
 * when that count returns to zero, and IsUpdatingInventory shows whether requests are still
 * outstanding. Purchase results only refresh the stored PlayFab instance ids of cards already
 * present.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Debugging;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Social.Playfab;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card;
using PlayFab;
using PlayFab.ClientModels;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory
{
    public class CardInventorySaveComponent : BaseSaveComponent
    {
        private const string SAVE_FILE_NAME = "CardInventory";

        /// <summary>
        /// Counts requests sent but not yet answered; each request is matched by exactly one call
        /// to OnRequestComplete from its success or failure path.
        /// </summary>
        private int pendingRequests;

        public event Action HasFinishedUpdating;

        public bool IsUpdatingInventory
        {
            get { return pendingRequests > 0; }
        }

        public override string SaveFileName => SAVE_FILE_NAME;
        public override IComparable SaveType => SAVE_FILE_NAME;
        public override LoadType LoadType => LoadType.Service;
        protected override Type SaveFileType => typeof(CardInventorySaveData);

        public override bool LoadFromJSON(string jsonString)
        {
            SaveData = ConvertJsonToObject<CardInventorySaveData>(jsonString);
            return SaveData != null;
        }

        public override void LoadFromService(Action callback)
        {
            base.LoadFromService(callback);
            PlayfabManager.Instance.GetUserInventory(OnGetInventorySuccess, OnServiceLoadFailure);
        }

        public void AddCards(List<string> cardIds)
        {
            foreach (string cardId in cardIds)
            {
                // Raised before the request is sent. Adding three ids brings the count to 3, and
                // the finish event waits for the third reply.
                pendingRequests++;
                PlayfabManager.Instance.AddToInventory(int.Parse(cardId), 0, OnRequestFailure, OnPurchaseSuccess);
            }
        }

        public void RemoveCard(CardSaveData card, int amount)
        {
            pendingRequests++;
            PlayfabManager.Instance.RemoveFromInventory(card.playfabItemInstanceId, amount, OnRequestFailure, result => OnRequestComplete());
        }

        private void OnGetInventorySuccess(GetUserInventoryResult result)
        {
            var saveData = new CardInventorySaveData();
            foreach (ItemInstance item in result.Inventory)
            {
                int uid;
                // Items whose id is not an integer are left out of the save data.
                if (!int.TryParse(item.ItemId, out uid))
                {
                    continue;
                }

                CardSaveData card;
                // Several instances with the same item id merge into one entry, which keeps the
                // first instance id seen.
                if (!saveData.Cards.TryGetValue(uid, out card))
                {
                    card = new CardSaveData(uid, 0) { playfabItemInstanceId = item.ItemInstanceId };
                    saveData.Cards.Add(uid, card);
                }
                // An instance without a remaining-uses value counts as one card, so instances with
                // 3 and null remaining uses give 4.
                card.AmountAvailable += item.RemainingUses ?? 1;
            }
            SaveData = saveData;
            InvokeLoadComplete();
        }

        private void OnPurchaseSuccess(PurchaseItemResult result)
        {
            // Reads the SaveData built at load time, so the inventory must already be loaded;
            // cards missing from it are not added here.
            var saveData = (CardInventorySaveData)SaveData;
            foreach (ItemInstance item in result.Items)
            {
                int uid;
                CardSaveData card;
                if (int.TryParse(item.ItemId, out uid) && saveData.Cards.TryGetValue(uid, out card))
                {
                    card.playfabItemInstanceId = item.ItemInstanceId;
                }
            }
            OnRequestComplete();
        }

        private void OnRequestFailure(PlayFabError error)
        {
            // Failures are logged and still count as answered, so one error does not hold back
            // HasFinishedUpdating.
            DebugTools.LogError(error.GenerateErrorReport());
            OnRequestComplete();
        }

        private void OnRequestComplete()
        {
            // Fires only when the count reaches zero. With two requests, the first reply leaves 1
            // and does nothing, and the second reaches 0 and raises the event if anyone has
            // subscribed.
            if (--pendingRequests == 0 && HasFinishedUpdating != null)
            {
                HasFinishedUpdating();
            }
        }
    }
}
