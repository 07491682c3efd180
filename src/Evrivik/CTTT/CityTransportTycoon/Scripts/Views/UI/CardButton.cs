/*
 * Turns a card widget's button into two gestures. A click opens card details once the tutorial is
 * finished and CardFlowSelector allows it. A drag past the city's card drag line plays the card if
 * CardFlowSelector allows it with the available amount. Each gesture that succeeds raises its C#
 * event with this card and dispatches an audio event.
 */
using Evrivik.Core.InputSystem;
using Evrivik.Core.Events;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
    [RequireComponent(typeof(Button))]
    public class CardButton : CardWidget
    {
        public delegate void CardTouchedEventHandler(CardWidget card);

        protected Button button;

        public event CardTouchedEventHandler onCardDragged;
        public event CardTouchedEventHandler onCardClicked;

        private void Awake()
        {
            button = gameObject.GetComponent<Button>();
        }

        private void OnEnable()
        {
            button.onClick.AddListener(OnClick);
            // The drag handler is global, so every enabled card receives every drag and picks out
            // its own in OnDrag.
            InputSystem.onDrag += OnDrag;
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(OnClick);
            InputSystem.onDrag -= OnDrag;
        }

        private void OnDrag(Vector2 previousPos, Vector2 currentPos)
        {
            // Only the card currently selected in the EventSystem reacts to a drag.
            bool isTouchedAndDragged = EventSystem.current != null
                && EventSystem.current.currentSelectedGameObject == gameObject;
            if (isTouchedAndDragged)
            {
                float yPos = InputSystem.CurrentDragPos.y;
                // Above the drag line the card is tried for play; below it, each drag event only
                // plays the slide sound.
                if (yPos > CityManager.CitySettings.CardDragLine)
                {
                    bool canPlay = CardFlowSelector.CanPlayCard(CardData, GetAvailableAmount(), true);
                    if (canPlay)
                    {
                        if (onCardDragged != null)
                        {
                            onCardDragged(this);
                        }
                        EventRelay.Dispatch(AudioEvents.CardDragged);
                    }
                    // Called whether or not the card could be played.
                    InputSystem.ResetSelectedGameObject();
                }
                else
                {
                    EventRelay.Dispatch(AudioEvents.CardSlide);
                }
            }
        }

        private void OnClick()
        {
            // Clicks do nothing until the tutorial is completed.
            if (!TutorialManager.Instance.IsTutorialCompleted)
            {
                return;
            }
            bool canShowCardDetails = CardFlowSelector.CanShowCardDetails(CardData, true);
            if (canShowCardDetails)
            {
                if (onCardClicked != null)
                {
                    onCardClicked(this);
                }
                EventRelay.Dispatch(AudioEvents.CardClicked);
            }
        }
    }
}
