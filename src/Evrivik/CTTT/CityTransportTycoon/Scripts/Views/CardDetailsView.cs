/*
 * Fills a card details panel from one card's data and routes its close, upgrade and build buttons
 * into card flow and view navigation. UpdateView accepts either a bare CardData or a
 * CardDetailsViewParam and stores the card in a shared field. It then sets the headers, the build
 * section, the upgrade section and the stat rows, all of which read that field and the CardWidget
 * it initialized. Stat rows are spawned from a prefab and alternate between a left and a right
 * column, comparing current values with those of the card's next level. Button listeners exist
 * only while the object is enabled.
 */
using Copper.Module.ViewManagerSystem;
using Evrivik.Core;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class CardDetailsView : BaseView
    {
        /// <summary>
        /// Lets a caller pass a card together with a pending amount, while UpdateView also accepts
        /// a CardData on its own.
        /// </summary>
        public struct CardDetailsViewParam
        {
            public CardData cardData;
            public int tempAmount; //Live calculation for how many cards where taken from card for the current transaction
        }

        private const string BUTTON_SPRITE_BLUE_PATH = "Sprites/Buttons/Img_UI_Button";
        private const string BUTTON_SPRITE_GREEN_PATH = "Sprites/Buttons/Img_UI_ButtonGreen";
        private const string BUTTON_SPRITE_GREY_PATH = "Sprites/Buttons/Img_UI_ButtonGrey";

        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button upgradeButton;
        [SerializeField]
        private Image upgradeButtonImage;
        [SerializeField]
        private Button buildButton;
        [SerializeField]
        private Image buildButtonImage;

        [SerializeField]
        private GameObject xpParent;
        [SerializeField]
        private GameObject buildParent;

        [SerializeField]
        private CardWidget card;

        [SerializeField]
        private Transform contentLeft;
        [SerializeField]
        private Transform contentRight;
        [SerializeField]
        private StatItem statItemPrefab;

        [SerializeField]
        private Text typeHeader;
        [SerializeField]
        private Text rarityHeader;

        [SerializeField]
        private Text upgradeCost;
        [SerializeField]
        private Image upgradeCurrencyIcon;

        [SerializeField]
        private Text buildButtonText;
        [SerializeField]
        private Text buildCost;

        [SerializeField]
        private Text xpAddText;

        [Space]
        [SerializeField]
        private Sprite blueButtonBGSprite;
        [SerializeField]
        private Sprite greenButtonBGSprite;
        [SerializeField]
        private Sprite greyButtonBGSprite;
        /// <summary>
        /// Swapped into the upgrade currency icon only when the upgrade is paid in credits.
        /// </summary>
        [SerializeField]
        private Sprite creditsSprite;

        /// <summary>
        /// Set by InitializeCard on every UpdateView and read by all other initializers, the button
        /// handlers and IsButtonValid, so UpdateView must run before any button acts on the right
        /// card.
        /// </summary>
        private CardData cardData;

        /// <summary>
        /// InitializeCard has to come first, because the headers and the build, upgrade and stat
        /// sections all read cardData, and the button checks also query the card widget it
        /// initializes.
        /// </summary>
        public override void UpdateView(object data)
        {
            InitializeCard(data);
            typeHeader.text = cardData.CardType.ToLocString();
            rarityHeader.text = cardData.CardRarity.ToLocString();
            InitializeBuildData();
            InitializeUpgradeData();
            InitializeStatItems();
        }

        /// <summary>
        /// Listeners are added here and removed in OnDisable in matching pairs, so toggling the
        /// view never leaves a button with a duplicate handler.
        /// </summary>
        private void OnEnable()
        {
            closeButton.onClick.AddListener(OnCloseButtonPressed);
            upgradeButton.onClick.AddListener(OnUpgradeButtonPressed);
            buildButton.onClick.AddListener(OnBuildButtonPressed);
        }

        private void OnDisable()
        {
            closeButton.onClick.RemoveListener(OnCloseButtonPressed);
            upgradeButton.onClick.RemoveListener(OnUpgradeButtonPressed);
            buildButton.onClick.RemoveListener(OnBuildButtonPressed);
        }

        #region Initialization

        private void InitializeCard(object data)
        {
            // Stays -1 when the view is given a bare CardData, so the widget receives -1 as its
            // temporary amount in that case.
            int tempAmount = -1;
            if (data is CardDetailsViewParam)
            {
                CardDetailsViewParam param = (CardDetailsViewParam)data;
                cardData = param.cardData;
                tempAmount = param.tempAmount;
            }
            else
            {
                // Data that is neither the param struct nor a CardData makes this cast throw
                // InvalidCastException.
                cardData = (CardData)data;
            }
            card.InitData(cardData);
            card.SetTempAvailableAmount(tempAmount);
        }

        private void InitializeBuildData()
        {
            // Passing false keeps the validity check silent while the panel is only being drawn.
            // The grey sprite marks a card that cannot be played right now, for example a vehicle
            // card with no depot selected.
            if (!IsButtonValid(false))
            {
                buildButtonImage.sprite = greyButtonBGSprite;
            }
            else
            {
                buildButtonImage.sprite = blueButtonBGSprite;
            }

            // Vehicle cards reuse the build button as an assign button. Cards with neither vehicle
            // nor entity data get no build section at all, and entity cards keep the prefab's
            // label.
            if (cardData.TransportVehicleData != null)
            {
                buildButtonText.text = Localization.Instance.GetLocalizedString("view__park_entity_info__assign");
            }
            else if (cardData.EntityData == null)
            {
                buildParent.SetActive(false);
            }

            buildCost.text = cardData.PlacingCost.ToString();
        }

        private void InitializeUpgradeData()
        {
            // A null result makes the else branch below hide the XP reward and show an upgrade
            // cost of 0.
            UpgradeData upgradeData = GameDatabase.Instance.GetUpgradeDataByRarityAndLevel(cardData.CardRarity, cardData.LevelUid);
            // The button colour follows the widget's own CanUpgrade check, independent of whether
            // upgradeData was found.
            if (!card.CanUpgrade())
            {
                upgradeButtonImage.sprite = greyButtonBGSprite;
            }
            else
            {
                upgradeButtonImage.sprite = greenButtonBGSprite;
            }

            if (upgradeData != null)
            {
                upgradeCost.text = cardData.UpgradeCost.ToString();
                xpAddText.text = "+" + upgradeData.XpGiven.ToString();
                // Only the credits case swaps the icon; any other currency keeps the sprite
                // already on the image.
                if (cardData.UpgradeCurrency == CurrencyTypeEnum.Credit)
                {
                    upgradeCurrencyIcon.sprite = creditsSprite;
                }
            }
            else
            {
                xpParent.SetActive(false);
                upgradeCost.text = "0";
            }
        }

        #endregion

        #region Actions

        private void OnCloseButtonPressed()
        {
            // Entity cards return the city to overview input mode. Vehicle cards go back to the
            // selected depot's vehicle HUD, or to the vehicle list when no depot is selected. A
            // card with neither kind of data does nothing here.
            if (cardData.EntityData != null)
            {
                EventRelay.Dispatch<CityStateEvent>(CityStateEvent.ChangeState, InputModeId.Overview);
            }
            else if (cardData.TransportVehicleData != null)
            {
                Depot depot = City.City.Instance.SelectionManager.SelectedEntity as Depot;
                if (depot != null)
                {
                    ViewManager.Instance.AddOrUpdateView(View.VehiclesHUDView, depot);
                }
                else
                {
                    ViewManager.Instance.AddOrUpdateView(View.VehiclesListView, null);
                }
            }
        }

        private void OnUpgradeButtonPressed()
        {
            // Hands the card to CardFlowSelector with no check made in this class.
            CardFlowSelector.UpgradeCard(cardData);
        }

        private void OnBuildButtonPressed()
        {
            // showError is true here so CardFlowSelector may show its error when the play fails.
            if (IsButtonValid(true))
            {
                if (cardData.EntityData != null)
                {
                    CardFlowSelector.PlaceEntity(card.cardData);
                }
                else if (cardData.TransportVehicleData != null)
                {
                    // card.cardData is the same object InitializeCard stored, passed to the
                    // vehicles HUD as its data.
                    ViewManager.Instance.AddOrUpdateView(View.VehiclesHUDView, card.cardData);
                }
            }
        }

        #endregion

        #region Stats

        private void InitializeStatItems()
        {
            // Rows from the previous card are removed first, so reopening the view with another
            // card does not append to old rows. Card types without a case below produce no rows.
            ClearStatItems();

            // At max level no next-level card is looked up, and each row receives 0 as its next
            // value.
            bool isMaxLevel = cardData.IsMaxLevel();
            switch (cardData.CardType)
            {
                case CardTypeEnum.Depot:
                    InitializeDepotStats(isMaxLevel);
                    break;
                case CardTypeEnum.Vehicle:
                    InitializeVehicleStats(isMaxLevel);
                    break;
                case CardTypeEnum.Landmark:
                    InitializeLandmarkStats(isMaxLevel);
                    break;
                case CardTypeEnum.Park:
                    InitializeParkStats(isMaxLevel);
                    break;
                case CardTypeEnum.RCIT:
                    InitializeRCITStats(isMaxLevel);
                    break;
            }
        }

        private void InitializeDepotStats(bool isMaxLevel)
        {
            DepotData cardStat = cardData.EntityData as DepotData;
            DepotData nextLevelStat = null;
            if (!isMaxLevel)
            {
                nextLevelStat = GameDatabase.Instance.GetCardOfNextLevel(cardData).EntityData as DepotData;
            }

            // count starts at 0, so max length lands in the left column and coin storage in the
            // right.
            int count = 0;
            StatItem statItem = CreateStatItem(ref count);
            statItem.Initialize(StatEnum.MaxLength, cardStat.MaxLength, isMaxLevel ? 0 : nextLevelStat.MaxLength);

            statItem = CreateStatItem(ref count);
            statItem.Initialize(StatEnum.MaxCoins, cardStat.Storage, isMaxLevel ? 0 : nextLevelStat.Storage);
        }

        private void InitializeVehicleStats(bool isMaxLevel)
        {
            TransportVehicleData cardStat = cardData.TransportVehicleData;
            TransportVehicleData nextLevelStat = null;
            if (!isMaxLevel)
            {
                nextLevelStat = GameDatabase.Instance.GetCardOfNextLevel(cardData).TransportVehicleData;
            }

            // Rows alternate left, right, left, right, which puts load and comfort on the left and
            // durability and pollution on the right.
            int count = 0;
            StatItem statItem = CreateStatItem(ref count);
            statItem.Initialize(StatEnum.Load, cardStat.Capacity, isMaxLevel ? 0 : nextLevelStat.Capacity);

            statItem = CreateStatItem(ref count);
            statItem.Initialize(StatEnum.Durability, cardStat.Durability, isMaxLevel ? 0 : nextLevelStat.Durability);

            statItem = CreateStatItem(ref count);
            statItem.Initialize(StatEnum.Comfort, cardStat.Comfort, isMaxLevel ? 0 : nextLevelStat.Comfort);

            statItem = CreateStatItem(ref count);
            statItem.Initialize(StatEnum.Pollution, cardStat.Pollution, isMaxLevel ? 0 : nextLevelStat.Pollution);
        }

        private void InitializeLandmarkStats(bool isMaxLevel)
        {
            LandmarkData cardStat = cardData.EntityData as LandmarkData;
            LandmarkData nextLevelStat = null;
            if (!isMaxLevel)
            {
                nextLevelStat = GameDatabase.Instance.GetCardOfNextLevel(cardData).EntityData as LandmarkData;
            }
        }

        private void InitializeParkStats(bool isMaxLevel)
        {
            ParkData cardStat = cardData.EntityData as ParkData;
            ParkData nextLevelStat = null;
            if (!isMaxLevel)
            {
                nextLevelStat = GameDatabase.Instance.GetCardOfNextLevel(cardData).EntityData as ParkData;
            }
            
            int count = 0;
            StatItem statItem = CreateStatItem(ref count);
            statItem.Initialize(StatEnum.Pollution, cardStat.Pollution, isMaxLevel ? 0 : nextLevelStat.Pollution);
        }

        private void InitializeRCITStats(bool isMaxLevel)
        {
            RCITBuildingData cardStat = cardData.EntityData as RCITBuildingData;
            RCITBuildingData nextLevelStat = null;
            if (!isMaxLevel)
            {
                nextLevelStat = GameDatabase.Instance.GetCardOfNextLevel(cardData).EntityData as RCITBuildingData;
                // InitGoods is called on the next-level data before its goods dictionaries are
                // read below.
                nextLevelStat.InitGoods();
            }

            // Each produced row advances count twice, once in CreateStatItem and once in this
            // loop. count therefore takes 0, 2, 4 and every produced good lands in the left
            // column.
            int count = 0;
            foreach (ResourceTypeEnum type in cardStat.GetProducedGoods().Keys)
            {
                StatItem statItem = CreateStatItem(ref count);
                // The next-level value is looked up by the same resource type in the next level's
                // produced goods.
                statItem.Initialize(type, cardStat.GetProducedGoods()[type], isMaxLevel ? 0 : nextLevelStat.GetProducedGoods()[type]);
                count += 1;
            }

            // Restarting at 1 makes the consumed goods take 1, 3, 5, so all of them land in the
            // right column opposite the produced ones.
            count = 1;
            foreach (ResourceTypeEnum type in cardStat.GetConsumedGoods().Keys)
            {
                StatItem statItem = CreateStatItem(ref count);
                statItem.Initialize(type, cardStat.GetConsumedGoods()[type], isMaxLevel ? 0 : nextLevelStat.GetConsumedGoods()[type]);
                count += 1;
            }
        }

        /// <summary>
        /// Even count goes left and odd goes right. Incrementing through ref lets callers chain
        /// calls and get alternating columns without tracking the side. Example: counts 0, 1, 2
        /// place rows left, right, left.
        /// </summary>
        private StatItem CreateStatItem(ref int count)
        {
            StatItem statItem = Instantiate(statItemPrefab);
            if (count % 2 == 0)
            {
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position, which UI children under a layout need.
                statItem.transform.SetParent(contentLeft, false);
            }
            else
            {
                statItem.transform.SetParent(contentRight, false);
            }
            count += 1;
            return statItem;
        }

        private void ClearStatItems()
        {
            // Unparents every existing row from both columns before new rows are added.
            contentLeft.DetachChildren();
            contentRight.DetachChildren();
        }

        #endregion

        /// <summary>
        /// Vehicle cards are invalid unless a Depot is the current city selection. That case
        /// returns before CanPlayCard, so no error is shown for it even when showError is true.
        /// Other cards defer to CardFlowSelector with the widget's available amount.
        /// </summary>
        public bool IsButtonValid(bool showError)
        {
            if (cardData.CardType == CardTypeEnum.Vehicle
                && !(City.City.Instance.SelectionManager.SelectedEntity is Depot))
            {
                return false;
            }
            return CardFlowSelector.CanPlayCard(cardData, card.GetAvailableAmount(), showError);
        }
    }
}
