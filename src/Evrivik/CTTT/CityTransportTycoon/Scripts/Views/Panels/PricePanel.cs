/*
 * Lets the player adjust the ticket price of the currently selected depot. UpdateContent reads the
 * depot from the city selection and hides the panel when the selection is not a Depot. It then
 * caches the default, current and maximum prices and sets up the slider. The plus and minus
 * buttons and the slider each write the new price straight to the depot with
 * SetCurrentTicketPrice. The price label and the happiness icon and text are then refreshed by
 * comparing the depot's stored price with its default price, using thresholds from CitySettings.
 * Because every handler uses selectedDepot, UpdateContent must have run with a depot selected
 * before any input arrives.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core;
using Evrivik.Core.L10N;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Panels
{
    public class PricePanel : BasePanel
    {
        #region Constants

        private const string TICKET_PRICE_LOCALISED_STRING_KEY = "CardStat_BaseTicketPrice";

        /// <summary>
        /// Both lookup tables cover all six HappinessLevel values; a level missing from either
        /// would throw KeyNotFoundException in SetHappinessTextAndIcon.
        /// </summary>
        private static readonly Dictionary<HappinessLevel, string> happinessIconNames = new Dictionary<HappinessLevel, string>()
        {
            { HappinessLevel.PissedOff,     "Img_UI_Icon_SatisfactionPissedOff" },
            { HappinessLevel.Unhappy,       "Img_UI_Icon_SatisfactionUnhappy" },
            { HappinessLevel.Neutral,       "Img_UI_Icon_SatisfactionNeutral" },
            { HappinessLevel.SlightlyHappy, "Img_UI_Icon_SatisfactionSlightlyHappy" },
            { HappinessLevel.SuperHappy,    "Img_UI_Icon_SatisfactionSuperHappy" },
            { HappinessLevel.Euphoric,      "Img_UI_Icon_SatisfactionEuphoric" }
        };
        
        private static readonly Dictionary<HappinessLevel, string> happinessLocalizationKeys = new Dictionary<HappinessLevel, string>()
        {
            { HappinessLevel.PissedOff,         "ticket_price_very_expensive" },
            { HappinessLevel.Unhappy,           "ticket_price_expensive" },
            { HappinessLevel.Neutral,           "ticket_price_reasonable" },
            { HappinessLevel.SlightlyHappy,     "ticket_price_good_value" },
            { HappinessLevel.SuperHappy,        "ticket_price_cheap" },
            { HappinessLevel.Euphoric,          "ticket_price_very_cheap" },
        };

        #endregion
        #region Fields
        [SerializeField] 
        private Text titleField;
        
        [SerializeField] 
        private Text ticketPriceField;
        
        [Header("Price Adjustment")]
        [SerializeField]
        private Button minusButton;
        [SerializeField]
        private Button plusButton;
        [SerializeField]
        private Slider priceSlider;
        
        [Header("Happiness")]
        [SerializeField] 
        private Image happinessImage;
        
        [SerializeField] 
        private Text happinessTextField;
        
        [SerializeField] 
        private SpriteAtlas happinessSpriteAtlas;

        private Depot selectedDepot;
        
        private DepotSaveData saveData;
        private const int TEMP_VEHICLE_LEVEL = 1;

        private int defaultTicketValue;
        private int currentTicketValue;
        private int maxTicketValue;
        
        #endregion                      
        #region PricePanel                          
        /// <summary>
        /// GetDepotData already calls Hide when the selection is not a Depot, so this early return
        /// only skips refreshing the labels.
        /// </summary>
        public override void UpdateContent()
        {
            GetDepotData();
            if (selectedDepot == null)
            {
                return;
            }
            UpdateUI();
        }

        private void OnEnable()
        {
            RegisterUI();
        }

        private void OnDisable()
        {
            UnregisterUI();
        }
        
        #endregion                      
        #region User Input                      
        private void RegisterUI()
        {
            plusButton.onClick.AddListener(OnPlusClicked);
            minusButton.onClick.AddListener(OnMinusClicked);
            priceSlider.onValueChanged.AddListener(OnSliderValueChanged);
        }
        
        private void UnregisterUI()
        {
            plusButton.onClick.RemoveListener(OnPlusClicked);
            minusButton.onClick.RemoveListener(OnMinusClicked);
            priceSlider.onValueChanged.RemoveListener(OnSliderValueChanged);
        }

        /// <summary>
        /// Clamps at maxTicketValue; for example, with max 6, presses from 5 give 6 and then stay
        /// at 6. Setting priceSlider.value in UpdateSliderUI raises onValueChanged when the value
        /// changes, which saves again and refreshes the labels through OnSliderValueChanged.
        /// </summary>
        private void OnPlusClicked()
        {
            currentTicketValue = Mathf.Min(currentTicketValue + 1, maxTicketValue);
            
            SaveCurrentPrice();
            UpdateSliderUI();
        }

        /// <summary>
        /// Clamps at 0, so prices never go negative through this button.
        /// </summary>
        private void OnMinusClicked()
        {
            currentTicketValue = Mathf.Max(0, currentTicketValue - 1);
            
            SaveCurrentPrice();
            UpdateSliderUI();
        }

        /// <summary>
        /// wholeNumbers is set to true before any input, so the slider's float is already integral
        /// and the cast does not truncate a fraction.
        /// </summary>
        private void OnSliderValueChanged(float value)
        {
            currentTicketValue = (int) value;
            
            SaveCurrentPrice();
            UpdateUI();
        }

        #endregion
        #region UI State                        
        private void GetDepotData()
        {
            selectedDepot = City.City.Instance.SelectionManager.SelectedEntity as Depot;

            if (selectedDepot == null)
            {
                Hide();
                return;
            }

            titleField.text = Localization.Instance.GetLocalizedString(TICKET_PRICE_LOCALISED_STRING_KEY);

            saveData = selectedDepot.SaveData;
            defaultTicketValue = selectedDepot.GetAverageDefaultVehicleTicketPrice();
            currentTicketValue = selectedDepot.GetCurrentTicketPrice();
            // Example: a default price of 4 with a factor of 2.5 gives a maximum of 10, which
            // becomes the slider's maxValue.
            maxTicketValue = Mathf.RoundToInt(defaultTicketValue * CityManager.CitySettings.MaxTicketPriceFactor);

            InitializePriceSlider();
        }

        private void InitializePriceSlider()
        {
            priceSlider.wholeNumbers = true;
            // Moving the value to minValue without notifying first means the maxValue change below
            // has nothing out of range to clamp. A clamp would raise onValueChanged, which would
            // save a price through OnSliderValueChanged.
            priceSlider.SetValueWithoutNotify(priceSlider.minValue);
            priceSlider.maxValue = maxTicketValue;
            priceSlider.SetValueWithoutNotify(currentTicketValue);
        }
               
        private void UpdateUI()
        {
            UpdateTicketPriceUI();
            UpdateHappinessUI();
        }

        private void UpdateTicketPriceUI()
        {
            // Reads the price stored on the depot rather than currentTicketValue, so the label
            // shows what was actually saved.
            ticketPriceField.text = selectedDepot.GetCurrentTicketPrice().ToString();
        }

        private void UpdateSliderUI()
        {
            priceSlider.wholeNumbers = true;
            priceSlider.value =  currentTicketValue;
        }

        private void UpdateHappinessUI()
        {
            // The checks run in order. Cheap thresholds are tested before expensive ones, and
            // anything between them shows SlightlyHappy. For example, with an average of 10 and
            // factors of 0.5 and 0.8, a price of 5 is Euphoric and a price of 8 is SuperHappy.
            if (selectedDepot.GetCurrentTicketPrice() <= CityManager.CitySettings.VeryLowPriceMarginFactor * selectedDepot.GetAverageDefaultVehicleTicketPrice())
            {
                SetHappinessTextAndIcon(HappinessLevel.Euphoric);
            }
            else if (selectedDepot.GetCurrentTicketPrice() <= CityManager.CitySettings.LowPriceMarginFactor * selectedDepot.GetAverageDefaultVehicleTicketPrice())
            {
                SetHappinessTextAndIcon(HappinessLevel.SuperHappy);
            }
            else if (selectedDepot.GetCurrentTicketPrice() >= CityManager.CitySettings.VeryHighPriceMarginFactor * selectedDepot.GetAverageDefaultVehicleTicketPrice())
            {
                SetHappinessTextAndIcon(HappinessLevel.PissedOff);
            }
            else if (selectedDepot.GetCurrentTicketPrice() >= CityManager.CitySettings.HighPriceMarginFactor * selectedDepot.GetAverageDefaultVehicleTicketPrice())
            {
                SetHappinessTextAndIcon(HappinessLevel.Unhappy);
            }
            else
            {
                SetHappinessTextAndIcon(HappinessLevel.SlightlyHappy);
            }
        }

        private void SetHappinessTextAndIcon(HappinessLevel happinessLevel)
        {
            // The icon comes from the atlas by sprite name, and the text comes from localization
            // by key, both chosen by the same level.
            happinessImage.sprite = happinessSpriteAtlas.GetSprite(happinessIconNames[happinessLevel]);
            happinessTextField.text = Localization.Instance.GetLocalizedString(happinessLocalizationKeys[happinessLevel]);
        }
        
        #endregion
        #region Save State                          
        private void SaveCurrentPrice()
        {
            selectedDepot.SetCurrentTicketPrice(currentTicketValue);
        }

        #endregion
                            
        #region Helper Enums                        
        private enum HappinessLevel
        {
            PissedOff = 0,
            Unhappy = 1,
            Neutral = 2,
            SlightlyHappy = 3,
            SuperHappy = 4,
            Euphoric = 5
        }
        #endregion                          
    }                                       
}
