/*
 * Keeps the card data separate from the buttons on screen. AddItem only records a card, and
 * nothing is shown until RefreshDisplay builds one pooled button per recorded card. Click and drag
 * events from those buttons are forwarded through the list's own events. Initialize must run
 * first, because both lists are null until it does.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components
{
    public class CardScrollList : MonoBehaviour
    {
        public event CardButton.CardTouchedEventHandler onAnyCardClicked;
        public event CardButton.CardTouchedEventHandler onAnyCardDragged;

        private List<CardData> items;
        private List<CardButton> buttons;

        public void Initialize()
        {
            items = new List<CardData>();
            buttons = new List<CardButton>();
        }

        public void AddItem(CardData card)
        {
            items.Add(card);
        }

        public void ClearItems()
        {
            items.Clear();
            Hide();
        }

        public void RefreshDisplay()
        {
            // Recycling the current buttons first means repeated refreshes never show duplicates.
            Hide();
            foreach (CardData card in items)
            {
                CardButton button = CardButtonPool.AcquireCard();
                button.transform.SetParent(transform, false);
                button.InitData(card);
                // These subscriptions are undone in Hide before recycling, so pooled buttons do
                // not keep calling this list.
                button.onCardClicked += OnCardClicked;
                button.onCardDragged += OnCardDragged;
                buttons.Add(button);
            }
        }

        public void Hide()
        {
            foreach (CardButton button in buttons)
            {
                // Both handlers are removed before recycling, so a reused button does not feed
                // this list's events.
                button.onCardClicked -= OnCardClicked;
                button.onCardDragged -= OnCardDragged;
                CardButtonPool.Recycle(button);
            }

            // The item list is kept, so a later RefreshDisplay shows the same cards again.
            buttons.Clear();
        }

        private void OnCardClicked(CardWidget card)
        {
            onAnyCardClicked?.Invoke(card);
        }

        private void OnCardDragged(CardWidget card)
        {
            onAnyCardDragged?.Invoke(card);
        }
    }
}
