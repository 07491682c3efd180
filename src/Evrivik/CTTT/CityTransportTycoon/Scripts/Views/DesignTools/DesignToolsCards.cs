/*
 * Debug panel for the card and pack inventories: its buttons call the CardInventoryManager,
 * PackInventoryManager and GameDatabase singletons through BaseSingleton, and one field edits
 * CityManager.CitySettings.CardDragLine live. Awake prefills the fields, OnEnable attaches the
 * listeners and OnDisable removes the same ones. The pack and card buttons read a UID from their
 * fields, look it up and add the result only when the lookup returns non-null.
 */
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using UnityEngine;
using UnityEngine.UI;
using CardData = Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card.CardData;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.DesignTools 
{
    public class DesignToolsCards : MonoBehaviour
    {
        [SerializeField] private Button inventoryReset;
        [SerializeField] private Button inventoryAll;
        [SerializeField] private Button inventotyAll1000;
        [SerializeField] private InputField cardDragLine;
        [SerializeField] private Button saveCardsButton;
        [SerializeField] private Button getPackButton;
        [SerializeField] private InputField getPackField;
        [SerializeField] private Button getCardButton;
        [SerializeField] private InputField getCardField;
        
        /// <summary>
        /// Runs before OnEnable, so setting cardDragLine.text here cannot trigger OnCardDragLine
        /// and write the value back.
        /// </summary>
        private void Awake()
        {
            cardDragLine.text = CityManager.CitySettings.CardDragLine.ToString();
            // Default UIDs let the pack and card buttons work without typing; what they refer to
            // is decided by the database lookup, not by this class.
            getPackField.text = "101";
            getCardField.text = "100101";
        }

        private void OnEnable()
        {
            inventoryReset.onClick.AddListener(OnResetInventory);
            inventoryAll.onClick.AddListener(OnGetAllInventoryCards);
            inventotyAll1000.onClick.AddListener(OnGetAllInvenoryCards1000);
            // Uses onValueChanged, not onEndEdit, so OnCardDragLine runs on every keystroke.
            cardDragLine.onValueChanged.AddListener(OnCardDragLine);
            getPackButton.onClick.AddListener(OnOpenPackClicked);
            getCardButton.onClick.AddListener(OnGetCardClicked);
            saveCardsButton.onClick.AddListener(OnSaveCardsClicked);
        }

        private void OnDisable()
        {
            inventoryReset.onClick.RemoveListener(OnResetInventory);
            inventoryAll.onClick.RemoveListener(OnGetAllInventoryCards);
            inventotyAll1000.onClick.RemoveListener(OnGetAllInvenoryCards1000);
            cardDragLine.onValueChanged.RemoveListener(OnCardDragLine);
            getPackButton.onClick.RemoveListener(OnOpenPackClicked);
            getCardButton.onClick.RemoveListener(OnGetCardClicked);
            saveCardsButton.onClick.RemoveListener(OnSaveCardsClicked);
        }

        private void OnResetInventory()
        {
            BaseSingleton<CardInventoryManager>.Instance.Reset();
        }

        private void OnGetAllInventoryCards()
        {
            // The two fill handlers differ only in the argument passed to DebugAddAllUnlockedCard,
            // 1 versus 1000.
            BaseSingleton<CardInventoryManager>.Instance.DebugAddAllUnlockedCard(1);
        }

        private void OnGetAllInvenoryCards1000()
        {
            BaseSingleton<CardInventoryManager>.Instance.DebugAddAllUnlockedCard(1000);
        }
        
        /// <summary>
        /// Sees partial text while typing; an intermediate value such as an empty field or a lone
        /// minus sign makes float.Parse throw FormatException, and CardDragLine keeps its previous
        /// value until the text parses again.
        /// </summary>
        private void OnCardDragLine(string fieldText)
        {
            CityManager.CitySettings.CardDragLine = float.Parse(fieldText);
        }

        private void OnOpenPackClicked()
        {
            // TryParse turns non-numeric text into a silent no-op instead of an exception.
            if (int.TryParse(getPackField.text, out var val))
            {
                CardPack pack = BaseSingleton<GameDatabase>.Instance.CreateCardPackByUid(val);
                
                // A UID with no matching pack gives null, and nothing is added.
                if ( pack != null )
                {
                    BaseSingleton<PackInventoryManager>.Instance.AddPack(pack);
                }
            }
        }

        private void OnGetCardClicked()
        {
            if (int.TryParse(getCardField.text, out var val))
            {
                CardData card = BaseSingleton<GameDatabase>.Instance.GetCardByUid(val);
                
                if ( card != null )
                {
                    // Passes 1 as the amount for the found card.
                    BaseSingleton<CardInventoryManager>.Instance.AddCard(card, 1);
                }
            }
        }
        
        /// <summary>
        /// This is the only handler that calls SaveSystem, and it saves the PackInventory save
        /// type; the other buttons do not save on their own.
        /// </summary>
        private void OnSaveCardsClicked()
        {
            SaveSystem.Save(SaveType.PackInventory);
        }
    }
}
