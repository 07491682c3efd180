/*
 * Runs the in-game store as a singleton. Initialize builds the StoreDatabase, which fills itself
 * asynchronously from the PlayFab store, and an InAppPurchaseManager whose success and failure
 * events it handles. Coin and credit prices are paid from the player's wallet and the item is
 * granted at once. Dollar prices go through the purchase manager and are granted only when its
 * success event arrives with the product id. Dispose needs Initialize to have run first, because
 * PurchaseManager is only set there.
 */
using System;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule
{
    public class Store : BaseSingleton<Store>, IDisposable
    {
        public Store()
        {
        }

        public StoreDatabase Database { get; private set; }
        public InAppPurchaseManager PurchaseManager { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            Database = new StoreDatabase();
            Database.InitializeDatabase();
            PurchaseManager = new InAppPurchaseManager();
            PurchaseManager.Initialize();
            PurchaseManager.OnPurchaseSuccess += OnPurchaseSuccess;
            PurchaseManager.OnPurchaseFail += OnPurchaseFail;
        }

        public void PurchaseItem(StoreItem item)
        {
            // Price is a float that is cast to int for wallet spending, so a price of 99.9 spends
            // 99; any PriceType other than the three handled cases does nothing.
            switch (item.PriceType)
            {
                case CurrencyTypeEnum.Coin:
                    Player.Wallet.SpendCoins((int)item.Price, null);
                    AddPurchaseToInventory(item);
                    break;
                case CurrencyTypeEnum.Credit:
                    Player.Wallet.SpendCredits((int)item.Price, null);
                    AddPurchaseToInventory(item);
                    break;
                case CurrencyTypeEnum.Dollar:
                    PurchaseManager.PurchaseItem(item.ItemId);
                    break;
            }
        }

        public void OnPurchaseSuccess(string productId)
        {
            EventRelay.Dispatch(AnalyticEvents.InAppPurchase, productId);
            // Looks up the StoreItem by product id, which must equal a bundle ItemId loaded by
            // StoreDatabase; GetStoreItem returns null for any id it has not loaded, including
            // before the PlayFab request has completed.
            AddPurchaseToInventory(Database.GetStoreItem(productId));
        }

        private void AddPurchaseToInventory(StoreItem item)
        {
            switch (item.ShopCategory)
            {
                case ShopCategoryEnum.Coins:
                    Player.Wallet.AddCoins(item.AmountCoins, true, null);
                    break;
                case ShopCategoryEnum.Credits:
                    // The credits granted come from the item's AmountTickets value.
                    Player.Wallet.AddCredits(item.AmountTickets, true, null);
                    break;
                case ShopCategoryEnum.Cards:
                    CardPackData cardPackData = BaseSingleton<GameDatabase>.Instance.GetCardPackDataByUid(item.CardPackId);
                    CardPack cardPack = new CardPack(cardPackData);
                    // The opening and payoff events are dispatched before the pack is consumed.
                    EventRelay.Dispatch(PayoffEvents.CardPackOpening, cardPack);
                    EventRelay.Dispatch(PayoffEvents.TriggerPayoffSequence, null);
                    cardPack.ConsumePack();
                    break;
            }
        }

        public void OnPurchaseFail(string errorMessage)
        {
            GameDialogData dialogData = GameDialogDescriptors.FailedToPurchase;
            ViewManager.Instance.AddView(View.GameDialog, dialogData);
        }

        public void Dispose()
        {
            PurchaseManager.OnPurchaseSuccess -= OnPurchaseSuccess;
            PurchaseManager.OnPurchaseFail -= OnPurchaseFail;
        }
    }
}
