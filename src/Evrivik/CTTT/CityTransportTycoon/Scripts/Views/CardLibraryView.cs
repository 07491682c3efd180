/*
 * Fills the library each time the view is enabled, with one pooled CardButton for every card in
 * the database that is displayed in lists. All buttons are unsubscribed and returned to the pool
 * on disable, so reopening rebuilds the list from current data. A card click opens the details
 * view for that card without a temporary amount, and closing the view asks the city to change
 * state back to overview.
 */
using System.Collections.Generic;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class CardLibraryView : BaseView
    {
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Transform cardParent;

        /// <summary>
        /// Tracks exactly the buttons taken from the pool, so OnDisable can return each one.
        /// </summary>
        private readonly List<CardButton> cards = new List<CardButton>();

        private void OnEnable()
        {
            closeButton.onClick.AddListener(OnCloseButtonPressed);
            foreach (CardData cardData in GameDatabase.Instance.CardDatabase.Values)
            {
                if (cardData.IsDisplayedInLists())
                {
                    CardButton card = CardButtonPool.AcquireCard();
                    // Passing false keeps the pooled button's local layout values instead of
                    // preserving its old world position under the new parent.
                    card.transform.SetParent(cardParent, false);
                    card.InitData(cardData);
                    // This handler must be removed before recycling, or a reused button would
                    // still call this view.
                    card.onCardClicked += OnCardClicked;
                    cards.Add(card);
                }
            }
        }

        private void OnDisable()
        {
            closeButton.onClick.RemoveListener(OnCloseButtonPressed);
            foreach (CardButton card in cards)
            {
                // Unsubscribe before recycling so the pool hands out the button with no handler
                // pointing back here.
                card.onCardClicked -= OnCardClicked;
                CardButtonPool.Recycle(card);
            }
            cards.Clear();
        }

        private void OnCardClicked(CardWidget card)
        {
            ViewManager.Instance.AddView(View.CardDetailsView, new CardDetailsView.CardDetailsViewParam
            {
                cardData = card.CardData,
                tempAmount = CardWidget.NO_TEMP_AMOUNT
            });
        }

        private void OnCloseButtonPressed()
        {
            // Closing is done by requesting the overview input mode; this view does not remove
            // itself directly.
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
        }
    }
}
