/*
 * Builds the store screen's item lists once, from the game database and the store database. It
 * then fills a single scroll list with the items of whichever tab is pressed. Awake sorts every
 * store item into one list per shop category and picks out the free timed pack. OnEnable wires the
 * tab callbacks to handlers that clear the scroll list, add the matching items and refresh it. The
 * close button dispatches a city state change back to the overview input mode.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using Evrivik.Core.Data;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Time;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class StoreView : BaseView
    {
        [SerializeField]
        private Button closeButton = null;
        [SerializeField]
        private StoreTabsHandler tabs = null;
        [SerializeField]
        private StoreCarousel promoBanners = null;
        [SerializeField]
        private StoreScrollList cards = null;

        /// <summary>
        /// Key in the timed pack database that marks the free card pack; that pack is listed ahead
        /// of the purchasable packs on the card tab.
        /// </summary>
        public const int FREE_CARD_PACK_ID = 1;
        private List<StoreItem> BundleCards = new List<StoreItem>();
        private List<StoreItem> CoinCards = new List<StoreItem>();
        private List<StoreItem> CreditCards = new List<StoreItem>();
        private List<StoreItem> CardPackCards = new List<StoreItem>();
        /// <summary>
        /// Holds at most one entry, the timed pack with FREE_CARD_PACK_ID, and stays empty if the
        /// database has no such key.
        /// </summary>
        private List<TimedPackData> FreeCardPackCards = new List<TimedPackData>();

        /// <summary>
        /// The lists are built here, before Start selects a tab, so the first tab shown already has
        /// its items.
        /// </summary>
        private void Awake()
        {
            InitializeFreeStoreCards();
            InitializeLists();
        }

        private void Start()
        {
            // Unity calls Start after the first OnEnable, so the tab callbacks are already
            // assigned when the card tab is selected here.
            tabs.SelectTab(StoreTabsHandler.TabId.card);
        }

        private void OnEnable()
        {
            closeButton.onClick.AddListener(OnCloseButtonPressed);
            tabs.onVideoPressed = OnVideoButton;
            tabs.onPromoPressed = OnPromoButton;
            tabs.onBundlePressed = OnBundleButton;
            tabs.onCoinPressed = OnCoinButton;
            tabs.onCreditPressed = OnCreditButton;
            tabs.onCardPressed = OnCardPackButton;
        }

        /// <summary>
        /// Clearing the callbacks while the view is hidden keeps tab presses from reaching it;
        /// OnEnable assigns them again.
        /// </summary>
        private void OnDisable()
        {
            closeButton.onClick.RemoveListener(OnCloseButtonPressed);
            tabs.onVideoPressed = null;
            tabs.onPromoPressed = null;
            tabs.onBundlePressed = null;
            tabs.onCoinPressed = null;
            tabs.onCreditPressed = null;
            tabs.onCardPressed = null;
        }

        private void InitializeFreeStoreCards()
        {
            // Scans the keys and stops at the first match, so the free pack is added once even
            // when the database holds many timed packs.
            foreach (int id in Core.Singleton.BaseSingleton<Data.StaticData.GameDatabase>.Instance.TimedPackDatabase.Keys)
            {
                if (id == FREE_CARD_PACK_ID)
                {
                    TimedPackData timedPackData = Core.Singleton.BaseSingleton<Data.StaticData.GameDatabase>.Instance.TimedPackDatabase[id];
                    FreeCardPackCards.Add(timedPackData);
                    break;
                }
            }
        }

        /// <summary>
        /// Splits store items by ShopCategory; an item with any other category is left out of every
        /// tab. The lists are filled only here, so the tabs show the store items present when this
        /// view woke.
        /// </summary>
        private void InitializeLists()
        {
            // The carousel and scroll list are initialized before any tab handler adds items to
            // them.
            promoBanners.Initialize();
            cards.Initialize();
            foreach (StoreItem item in Core.Singleton.BaseSingleton<Store>.Instance.Database.GetStoreItems())
            {
                switch (item.ShopCategory)
                {
                    case ShopCategoryEnum.Bundle:
                        BundleCards.Add(item);
                        break;
                    case ShopCategoryEnum.Coins:
                        CoinCards.Add(item);
                        break;
                    case ShopCategoryEnum.Credits:
                        CreditCards.Add(item);
                        break;
                    case ShopCategoryEnum.Cards:
                        CardPackCards.Add(item);
                        break;
                }
            }
        }

        private void OnCloseButtonPressed()
        {
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
        }

        /// <summary>
        /// The video and promo tabs show an empty list: their handlers only clear and refresh.
        /// </summary>
        private void OnVideoButton()
        {
            cards.ClearItems();
            cards.RefreshDisplay();
        }

        private void OnPromoButton()
        {
            cards.ClearItems();
            cards.RefreshDisplay();
        }

        /// <summary>
        /// Each tab handler clears first, so switching tabs replaces the shown items instead of
        /// appending; RefreshDisplay runs once, after all items are added.
        /// </summary>
        private void OnBundleButton()
        {
            cards.ClearItems();
            foreach (StoreItem item in BundleCards)
            {
                cards.AddItem(item);
            }
            cards.RefreshDisplay();
        }

        private void OnCoinButton()
        {
            cards.ClearItems();
            foreach (StoreItem item in CoinCards)
            {
                cards.AddItem(item);
            }
            cards.RefreshDisplay();
        }

        private void OnCreditButton()
        {
            cards.ClearItems();
            foreach (StoreItem item in CreditCards)
            {
                cards.AddItem(item);
            }
            cards.RefreshDisplay();
        }

        private void OnCardPackButton()
        {
            cards.ClearItems();
            // The free timed pack is added first, so it appears ahead of the purchasable card
            // packs.
            foreach (TimedPackData item in FreeCardPackCards)
            {
                cards.AddItem(item);
            }
            foreach (StoreItem item in CardPackCards)
            {
                cards.AddItem(item);
            }
            cards.RefreshDisplay();
        }
    }
}
