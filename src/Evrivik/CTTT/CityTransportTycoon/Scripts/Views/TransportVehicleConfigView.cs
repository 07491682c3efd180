/*
 * Edits a depot's vehicle assignment on a working list and commits it only on confirm. The first
 * UpdateView binds the depot, copies its current vehicles and fills the card area with pooled
 * buttons for the depot's card set. Vehicles are added from those card buttons or from card data
 * passed in, and removed by dragging a slot. Every change redraws the slots. Confirm compares the
 * working list with the depot's list, card by card, and passes the new list with the per-card
 * differences to CardFlowSelector.
 */
using System.Collections.Generic;
using System.Linq;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class TransportVehicleConfigView : BaseView
    {
        public const int VIEW_ID = Constants.View.VehiclesHUDView;

        #region Fields

        [SerializeField]
        private Text header;

        [SerializeField]
        private VehicleSlot[] slots;

        [SerializeField]
        private Transform cardParent;

        [SerializeField]
        private Button confirmButton;

        [SerializeField]
        private Button closeButton;

        /// <summary>
        /// Null until UpdateView binds a depot; AddVehicle, RemoveVehicle, GetAvailableAmount and
        /// RefreshSlots all assume it is set.
        /// </summary>
        private Depot depot;
        /// <summary>
        /// Working copy of the assignment; it differs from the depot's own list until confirm.
        /// </summary>
        private readonly List<TransportVehicleData> vehicles = new List<TransportVehicleData>();
        private readonly List<CardButton> cards = new List<CardButton>();

        #endregion

        #region BaseView

        public override void UpdateView(object data)
        {
            CardData vehicleCard = data as CardData;
            // Binding happens only while no depot is bound, so later calls only add vehicles.
            if (depot == null)
            {
                // When the data is a vehicle card, the depot comes from the current selection, or
                // is null if the selection is not a Depot; otherwise the data itself must be the
                // Depot.
                ShowDepot(vehicleCard != null ? City.City.Instance.SelectionManager.SelectedEntity as Depot : data as Depot);
            }
            // A card is added only once binding has succeeded.
            if (vehicleCard != null && depot != null)
            {
                AddVehicle(vehicleCard);
            }
        }

        #endregion

        #region Unity Methods

        private void OnEnable()
        {
            confirmButton.onClick.AddListener(OnConfirmButtonPressed);
            closeButton.onClick.AddListener(OnCloseButtonPressed);
            foreach (VehicleSlot slot in slots)
            {
                // Dragging a slot's card out removes that vehicle from the working list.
                slot.onDragged += RemoveVehicle;
            }
        }

        private void OnDisable()
        {
            confirmButton.onClick.RemoveListener(OnConfirmButtonPressed);
            closeButton.onClick.RemoveListener(OnCloseButtonPressed);
            foreach (VehicleSlot slot in slots)
            {
                slot.onDragged -= RemoveVehicle;
            }
            foreach (CardButton card in cards)
            {
                // Handlers are removed before recycling so reused buttons do not add vehicles
                // here.
                card.onCardClicked -= OnCardClicked;
                CardButtonPool.Recycle(card);
            }
            cards.Clear();
        }

        #endregion

        #region Vehicles

        private void ShowDepot(Depot target)
        {
            depot = target;
            // With no depot the view stays empty, and later UpdateView calls try binding again.
            if (depot == null)
            {
                return;
            }

            header.text = depot.SaveData.NumberedName;
            // Copies the depot's entries into the working list, so edits change only this view's
            // list.
            vehicles.AddRange(depot.TransportVehicleDatas);

            // Uses the first card set whose depot base uid matches this depot; when none matches,
            // no vehicle cards are offered.
            DepotCardSetData cardSet = GameDatabase.Instance.DepotCardSetDatabase
                .FirstOrDefault(set => set.DepotBaseUid == depot.StaticData.CardData.BaseUid);
            if (cardSet != null)
            {
                foreach (CardData cardData in cardSet.VehicleCards.Where(cardData => cardData.IsDisplayedInLists()))
                {
                    CardButton card = CardButtonPool.AcquireCard();
                    card.transform.SetParent(cardParent, false);
                    card.InitData(cardData);
                    card.onCardClicked += OnCardClicked;
                    cards.Add(card);
                }
            }
            RefreshSlots();
        }

        private void OnCardClicked(CardWidget card)
        {
            AddVehicle(card.CardData);
        }

        private void AddVehicle(CardData cardData)
        {
            // A card is added only when a slot is free and the card can be played with the count
            // still available; otherwise the call does nothing.
            if (vehicles.Count < depot.StaticData.VehicleSlots && CardFlowSelector.CanPlayCard(cardData, GetAvailableAmount(cardData)))
            {
                vehicles.Add(cardData.TransportVehicleData);
                EventRelay.Dispatch(AudioEvents.VehicleAssigned, cardData);
                RefreshSlots();
            }
        }

        private void RemoveVehicle(CardData cardData)
        {
            // First throws if no working entry uses this card. Only one entry is removed, so
            // duplicates of the same card stay.
            vehicles.Remove(vehicles.First(vehicle => vehicle.CardData == cardData));
            RefreshSlots();
        }

        private int GetAvailableAmount(CardData cardData)
        {
            var ownedCard = CardInventoryManager.Instance.GetOwnedCardById(cardData.uid);
            // A card that is not owned counts as zero owned.
            int owned = ownedCard != null ? ownedCard.AmountAvailable : 0;
            // Owned amount minus copies in the working list plus copies already on the depot. For
            // example, 3 owned, 2 in the list and 1 on the depot leaves 3 − 2 + 1 = 2.
            return owned - vehicles.Count(vehicle => vehicle.CardData == cardData)
                + depot.TransportVehicleDatas.Count(vehicle => vehicle.CardData == cardData);
        }

        private void RefreshSlots()
        {
            // For 4 slots, capacity 3 and 2 vehicles: slots 0 and 1 show cards, slot 2 is cleared
            // and slot 3 is locked.
            for (int i = 0; i < slots.Length; i++)
            {
                if (i >= depot.StaticData.VehicleSlots)
                {
                    slots[i].LockCard();
                }
                else if (i < vehicles.Count)
                {
                    slots[i].SetData(vehicles[i].CardData);
                }
                else
                {
                    slots[i].ClearCard();
                }
            }
        }

        #endregion

        #region Buttons

        private void OnConfirmButtonPressed()
        {
            if (depot == null)
            {
                return;
            }

            var added = new Dictionary<TransportVehicleData, int>();
            var removed = new Dictionary<TransportVehicleData, int>();
            // Every card found in either list is checked once.
            foreach (CardData cardData in vehicles.Concat(depot.TransportVehicleDatas).Select(vehicle => vehicle.CardData).Distinct())
            {
                // For example, a card used 3 times in the working list and once on the depot gives
                // +2; a card used twice on the depot and not in the list gives −2.
                int change = vehicles.Count(vehicle => vehicle.CardData == cardData)
                    - depot.TransportVehicleDatas.Count(vehicle => vehicle.CardData == cardData);
                if (change > 0)
                {
                    added.Add(cardData.TransportVehicleData, change);
                }
                else if (change < 0)
                {
                    removed.Add(cardData.TransportVehicleData, -change);
                }
            }
            // Passes a copy, so later edits in this view do not change the list given to
            // CardFlowSelector.
            CardFlowSelector.AssignVehiclesToDepot(new List<TransportVehicleData>(vehicles), added, removed);
            // Updates the depot's path network after the new assignment is applied.
            depot.UpdatePathNetwork();
        }

        private void OnCloseButtonPressed()
        {
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
        }

        #endregion
    }
}
