/*
 * Keeps the player's card inventory as a singleton: a dictionary of card save entries keyed by
 * card uid, held in the save data of an owned CardInventorySaveComponent that also receives each
 * change. Additions and removals update local counts first and then pass the change to that
 * component. The update flag and finished event come straight from the component. Placing and
 * refunding pair a one-copy change with coins spent or returned through the wallet.
 */
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.City.CityManager;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using System;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory
{
    public class CardInventoryManager : BaseSingleton<CardInventoryManager>, ISerializedModule<BaseSaveComponent>
    {
        private CardInventorySaveComponent saveComponent;

        /// <summary>
        /// Cast with as, so this is null if the component's save data is of another type.
        /// </summary>
        public CardInventorySaveData SaveData => saveComponent.SaveData as CardInventorySaveData;
        BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent => saveComponent;

        public bool IsUpdatingInventory => saveComponent.IsUpdatingInventory;

        public CardInventoryManager()
        {
            saveComponent = new CardInventorySaveComponent();
        }

        /// <summary>
        /// Handlers are attached to the save component's own event, so the component raises the
        /// notification, not this class.
        /// </summary>
        public event Action HasFinishedUpdating
        {
            add { saveComponent.HasFinishedUpdating += value; }
            remove { saveComponent.HasFinishedUpdating -= value; }
        }

        /// <summary>
        /// Wraps one card in a one-entry dictionary so single additions follow the same path as
        /// batches.
        /// </summary>
        public void AddCard(CardData card, int amount = 1)
        {
            Dictionary<CardData, int> cardToAdd = new Dictionary<CardData, int>();
            cardToAdd.Add(card, amount);
            AddCards(cardToAdd);
        }

        /// <summary>
        /// Builds one server key per copy, so {uid 7: 2, uid 9: 1} yields ["7", "7", "9"]. It then
        /// updates or creates each local entry and dispatches AcquireCard per entry, and sends all
        /// keys in a single call after the loop. An amount of zero adds no keys but still creates a
        /// missing entry and dispatches the event.
        /// </summary>
        public void AddCards(Dictionary<CardData, int> cardAmounts)
        {
            List<string> serverKeys = new List<string>(cardAmounts.Count);

            foreach (KeyValuePair<CardData, int> card in cardAmounts)
            {
                serverKeys.Capacity += card.Value;
                for (int i = 0; i < card.Value; ++i)
                {
                    serverKeys.Add(card.Key.uid.ToString());
                }

                if (SaveData.Cards.ContainsKey(card.Key.uid))
                {
                    SaveData.Cards[card.Key.uid].AmountAvailable += card.Value;
                }
                else
                {
                    CardSaveData cardInstance = new CardSaveData(card.Key.uid, card.Value);
                    SaveData.Cards.Add(card.Key.uid, cardInstance);
                }
                EventRelay.Dispatch(CardPackEvent.AcquireCard, new AcquireCardParam(card.Key.uid, card.Value));
            }

            saveComponent.AddCards(serverKeys);
        }

        /// <summary>
        /// Each entry is removed independently. An entry that fails its checks in RemoveCard is
        /// logged and skipped, and the remaining entries are still removed.
        /// </summary>
        public void RemoveCards(Dictionary<CardData, int> cards)
        {
            foreach (KeyValuePair<CardData, int> kvp in cards)
            {
                RemoveCard(kvp.Key, kvp.Value);
            }
        }

        public void RemoveCard(CardData card, int amount = 1)
        {
            Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card.CardSaveData cardSaveData;
            bool success = SaveData.Cards.TryGetValue(card.uid, out cardSaveData);
            if (!success)
            {
                DebugTools.LogError("[RemoveCard] - Error: card is not in inventory, user shouldn't be able to use it!");
                return;
            }

            // Asking for more copies than are available logs an error and changes nothing, so a
            // removal either takes the full amount or none of it.
            if (cardSaveData.AmountAvailable < amount)
            {
                DebugTools.LogError("[RemoveCard] - Error: card count is {0} and asking to remove {1}!", cardSaveData.AmountAvailable, amount);
                return;
            }

            // The local count drops before the save component is told. The entry stays in the
            // dictionary even at zero, so HasCardInInventory remains true while IsCardAvailable
            // becomes false.
            cardSaveData.AmountAvailable -= amount;
            saveComponent.RemoveCard(cardSaveData, amount);
        }

        public void DebugAddAllUnlockedCard(int amount = 1)
        {

        }

        /// <summary>
        /// Uses up one copy, then spends the card's placing cost from the wallet. A zero cost skips
        /// the wallet call.
        /// </summary>
        public void PlaceCard(CardData card)
        {
            RemoveCard(card, 1);

            if (card.PlacingCost != 0)
            {
                PlayerModule.Player.Wallet.SpendCoins(card.PlacingCost, null);
            }
        }

        /// <summary>
        /// Mirror of PlaceCard: it returns one copy through AddCard, which also sends a server key
        /// and dispatches AcquireCard, and then gives the placing cost back.
        /// </summary>
        public void RefundCard(CardData card)
        {
            AddCard(card, 1);

            if (card.PlacingCost != 0)
            {
                PlayerModule.Player.Wallet.AddCoins(card.PlacingCost, true, null);
            }
        }

        public void Reset()
        {
            // Replaces only the local dictionary, and nothing is sent to the save component here.
            SaveData.Cards = new Dictionary<int, CardSaveData>();
        }

        public bool HasCardInInventory(int id)
        {
            return SaveData.Cards.ContainsKey(id);
        }

        public bool IsCardAvailable(int id)
        {
            if (!SaveData.Cards.ContainsKey(id))
            {
                return false;
            }

            return SaveData.Cards[id].AmountAvailable > 0;
        }

        /// <summary>
        /// A card is new when at least one copy is available and none is placed in the city. For
        /// example, 2 copies with an entity count of 0 gives true, and 2 copies with a count of 1
        /// gives false. Entity data is checked before vehicle data, and with neither, availability
        /// alone decides.
        /// </summary>
        public bool IsCardNew(CardData cardData)
        {
            bool isNew = IsCardAvailable(cardData.uid);

            if (cardData.EntityData != null)
            {
                isNew &= CityStats.GetEntityCountById(cardData.uid) == 0;
            }
            else if (cardData.TransportVehicleData != null)
            {
                isNew &= CityStats.GetVehicleCountById(cardData.uid) == 0;
            }
            return isNew;
        }

        /// <summary>
        /// True only when the card is owned, is not at max level, and has an available count at
        /// least equal to the merge amount that the upgrade data for its rarity and level returns.
        /// </summary>
        public bool CanUpgradeCard(CardData cardData)
        {
            UpgradeData upgradeData = BaseSingleton<GameDatabase>.Instance.GetUpgradeDataByRarityAndLevel(cardData.CardRarity, cardData.LevelUid);
            return SaveData.Cards.ContainsKey(cardData.uid) && !cardData.IsMaxLevel() &&
                !(SaveData.Cards[cardData.uid].AmountAvailable < upgradeData.GetRelativeAmountOfCardsToMerge(cardData.EntityData));
        }

        /// <summary>
        /// Returns the live save entry, or null when the uid is not in the dictionary.
        /// </summary>
        public CardSaveData GetOwnedCardById(int id)
        {
            if (HasCardInInventory(id))
            {
                return SaveData.Cards[id];
            }
            return null;
        }

        /// <summary>
        /// Clears the cards, then disposes the save component, and finally drops the singleton
        /// instance.
        /// </summary>
        public void Destroy()
        {
            SaveData.Cards.Clear();
            saveComponent.Dispose();
            DestroyInstance();
        }
    }
}
