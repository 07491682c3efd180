/*
 * Shows one card as a pooled UI widget. InitData stores the card and fills the fixed visuals
 * first: name, icon, rarity backgrounds and placing price. It then fills the inventory-dependent
 * visuals (new badge, level and amount gauge), and last the lock, desaturation and unlock hint.
 * The amount comes from temporaryAmount when that is set, otherwise from the inventory manager.
 * VehicleCountEvent messages set temporaryAmount only while the widget is allocated, because
 * OnAllocate registers with the event relay and OnDeallocate unregisters. The upgrade gauge
 * compares that amount with the merge count from the upgrade data for the card's rarity and level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using UPool;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Evrivik.Core.L10N;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI {
    /// <summary>
    /// Generic component that is able to display card-related data.
    /// It's composed of an image and a name (used by CardButton), but can be expanded
    /// in the future to display more specific data, such as in-game vehicle-related stats.
    /// </summary>
    public class CardWidget : MonoBehaviour, IPoolable, IEventObserver {

        private const string FIND_THE_CARD_LOC_KEY = "card__find_the_card";
        private static Material DESATURATE_MAT;
        /// <summary>
        /// Loaded on first access and then shared by every widget. If Resources.Load finds nothing
        /// it returns null, and the load is tried again on the next access.
        /// </summary>
        private static Material DesaturateMat {
            get {
                if (DESATURATE_MAT == null) {
                    DESATURATE_MAT = Resources.Load<Material>("Materials/mat_desaturate");
                }
                return DESATURATE_MAT;
            }
        }

        /// <summary>
        /// Sentinel that means no override, so the amount is read from the inventory. The check
        /// compares by value, so -1 cannot serve as a real override amount.
        /// </summary>
        public const int NO_TEMP_AMOUNT = -1;

        [SerializeField]    private Image background;
        [SerializeField]    public Text nameText;
        [SerializeField]    private Image iconImage;
        [SerializeField]    private GameObject newBadge;
        [SerializeField]    private Image typeMarkerBg;
        [SerializeField]    private TypeMarkerImage typeMarker;
        [SerializeField]    private Image placeLimitBg;
        [SerializeField]    private Text limitationText;
        [SerializeField]    private Color limitReachedColor = Color.red;
        [SerializeField]    private GameObject priceParent;
        [SerializeField]    private Text price;
        [SerializeField]    private Image coinIcon;
        [SerializeField]    private Scrollbar levelGage;
        [SerializeField]    private Image levelBg;
        [SerializeField]    private Text levelText;
        [SerializeField]    private Image gaugeBg;
        [SerializeField]    private Text gaugeText;
        [SerializeField]    private Image upgradeIcon;
        [SerializeField]    private Image lockBg;
        [SerializeField]    private GameObject cardLockedParent;

        [SerializeField]    private Text UnlockConditionTextField;

        /// <summary>
        /// Set through SetTempAvailableAmount, for example by count events, and reset to
        /// NO_TEMP_AMOUNT on each pool allocation.
        /// </summary>
        public int temporaryAmount = NO_TEMP_AMOUNT;

        public CardData cardData;
        public CardData CardData { get { return cardData; } }

        protected AbstractPool owner;
        private Material defaultIconMaterial;

        //=======================================================

        private void Awake() {
            // Keeps the prefab's icon material so SetImageLockVisuals can restore it after the
            // desaturate material has been applied.
            defaultIconMaterial = iconImage.material;
        }

        //=======================================================

        /// <summary>
        /// Setup the cardWidget displaying basic data that don't change.
        /// To dynamically update the data presented by the card, this method has to be
        /// called again when what we need to present has changed.
        /// </summary>
        public void InitData(CardData cardData) {
            this.cardData = cardData;

            // With null data only the field is cleared, and the visuals keep showing the previous
            // card. The order matters. InitSavedData may replace the level and gauge backgrounds
            // set by InitStaticData, and SetImageLockVisuals may overwrite the price text with
            // "???".
            if (cardData != null) {
                InitStaticData();

                InitSavedData();

                SetImageLockVisuals();
            }
        }

        /// <summary>
        /// Ask the pool to which we belong if it's possible to put this object back in inventory.
        /// </summary>
        public void Recycle() {
            // A widget not created by a pool has no owner, so Recycle does nothing for it.
            if (owner != null) {
                owner.Recycle(this);
            }
        }

        /// <summary>
        /// (Cache) check if cardData is in list of new cards, based on id.
        /// </summary>
        public void UpdateNewBadgeVisibility() {
            newBadge.SetActive(CardInventoryManager.Instance.IsCardNew(cardData));
        }

        public void SetNewBadgeVisibility(bool visible) {
            newBadge.SetActive(visible);
        }

        public bool IsAvailable() {

            // An override takes priority. For example, temporaryAmount 0 means unavailable
            // whatever the inventory holds, while -1 falls through to the inventory query.
            if (temporaryAmount != CardWidget.NO_TEMP_AMOUNT) {
                return temporaryAmount > 0;
            }
            return CardInventoryManager.Instance.IsCardAvailable(cardData.uid);
        }

        public int GetAvailableAmount() {

            if (temporaryAmount != CardWidget.NO_TEMP_AMOUNT) {
                return temporaryAmount;
            }

            // Despite its name, this holds the owned-card entry. It is null for a card the player
            // does not own, which gives 0.
            var staticData = CardInventoryManager.Instance.GetOwnedCardById(cardData.uid);
            return staticData != null ? staticData.AmountAvailable : 0;
        }

        public void SetTempAvailableAmount(int amount) {
            temporaryAmount = amount;
            SetAmountGaugeVisuals();
        }

        /// <summary>
        /// Returns false when there is no upgrade data for this rarity and level, or when the card
        /// is at max level. Otherwise it compares the available amount with the merge count: 5
        /// available against 4 needed gives true.
        /// </summary>
        public bool CanUpgrade() {
            int relativeAmountOfCardsToMerge;
            UpgradeData upgradeData = GameDatabase.Instance.GetUpgradeDataByRarityAndLevel(cardData.CardRarity, cardData.LevelUid);

            if (upgradeData == null || cardData.IsMaxLevel()) {
                return false;
            }

            relativeAmountOfCardsToMerge = upgradeData.GetRelativeAmountOfCardsToMerge(cardData.EntityData);
            return GetAvailableAmount() >= relativeAmountOfCardsToMerge;
        }

        /// <summary>
        /// A BaseData contains immutable content, so info inside it can be loaded only once
        /// to improve performance, because it shouldn't ever change. See InitSavedData()
        /// in this class for reference of elements that require special handling.
        /// </summary>
        private void InitStaticData() {
            nameText.text = cardData.Name;
            iconImage.sprite = cardData.GetGraphic();

            // The marker is hidden for type None, but its icon is still assigned.
            typeMarker.gameObject.SetActive(cardData.CardType != CardTypeEnum.None);
            typeMarker.SetIcon(cardData.IdentifierIcon);

            // Each background sprite comes from the card using a name prefix. The level and lock
            // backgrounds use the same prefix.
            background.sprite = cardData.GetCardBg("Img_UI_Background_Card_");
            typeMarkerBg.sprite = cardData.GetCardBg("Img_UI_IconLimitation");
            levelBg.sprite = cardData.GetCardBg("Img_UI_BackgroundLevel");
            // Resets the gauge fill to light blue. SetUpgradeVisuals switches it to green when an
            // upgrade is possible.
            levelGage.handleRect.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Cards/Img_UI_GaugeFillingLightBlue");
            gaugeBg.sprite = cardData.GetCardBg("Img_UI_BackgroundGauge");
            lockBg.sprite = cardData.GetCardBg("Img_UI_BackgroundLevel");
            price.text = LocalizationUtils.GetPriceText(cardData.PlacingCost, coinIcon, false);
        }

        /// <summary>
        /// Some BaseData are mutable, as the player changes via personalization (e.g. Level in Vehicles).
        /// These need special handling to be correctly updated at any time, so we can't always rely on them.
        /// </summary>
        private void InitSavedData() {
            // This save entry is used only for the consistency check below, which flags an owned
            // card that is still locked.
            var cardSaveData = CardInventoryManager.Instance.GetOwnedCardById(cardData.uid);

			if (!cardData.IsUnlocked() && cardSaveData != null) {
				// This is a logical error: if we unlock a card, because it's the player level up..
				// ...but he already has it in the inventory
				DebugTools.LogError("Inventory Error: the player can't own card {0} that is not unlocked.", cardData.uid);
			}

            bool isCardOwned = CardInventoryManager.Instance.HasCardInInventory(cardData.uid);

            UpdateNewBadgeVisibility();

            // The place-limit background is always hidden here. The upgrade icon stays hidden
            // until SetUpgradeVisuals decides. The level text and gauge are refreshed only for
            // owned cards.
            placeLimitBg.gameObject.SetActive(false);
            levelGage.gameObject.SetActive(isCardOwned);
            upgradeIcon.gameObject.SetActive(false);

            if (isCardOwned) {
                levelText.text = cardData.LevelUid.ToString();
                SetAmountGaugeVisuals();
            }
		}

        /// <summary>
        /// At max level, the gauge is emptied, the text shows the plain count and max-level
        /// backgrounds are used. With no upgrade data, the gauge is hidden. Otherwise the fill is
        /// available divided by needed, clamped to 0..1: 3 of 4 gives 0.75 and "3/4", while 6 of 4
        /// gives a full bar and "6/4".
        /// </summary>
        private void SetAmountGaugeVisuals() {
            int available = GetAvailableAmount();
            
            if (cardData.IsMaxLevel()) {
                levelGage.size = 0f;
                gaugeText.text = available.ToString();
                levelBg.sprite = Resources.Load<Sprite>("Sprites/Cards/Img_UI_BackgroundLevelMax");
                gaugeBg.sprite = Resources.Load<Sprite>("Sprites/Cards/Img_UI_BackgroundGaugeMaxLvl");
                return;
            }

            UpgradeData upgradeData = GameDatabase.Instance.GetUpgradeDataByRarityAndLevel(cardData.CardRarity, cardData.LevelUid);
            
            if (upgradeData == null) {
                levelGage.gameObject.SetActive(false);
                return;
            }

            SetUpgradeVisuals();

            int relativeAmountOfCardsToMerge = upgradeData.GetRelativeAmountOfCardsToMerge(cardData.EntityData);
            levelGage.size = Mathf.Clamp01((float)available / relativeAmountOfCardsToMerge);
            gaugeText.text = string.Format("{0}/{1}", available, relativeAmountOfCardsToMerge);
        }

        /// <summary>
        /// When CanUpgrade is true, shows a green fill, the upgrade level background and the
        /// upgrade icon. Otherwise it shows a light-blue fill and the card's own level background.
        /// </summary>
        private void SetUpgradeVisuals() {
            bool canUpgrade = CanUpgrade();

            levelGage.handleRect.GetComponent<Image>().sprite = canUpgrade ? Resources.Load<Sprite>("Sprites/Cards/Img_UI_GaugefillingGreen") : Resources.Load<Sprite>("Sprites/Cards/Img_UI_GaugeFillingLightBlue");
            levelBg.sprite = canUpgrade ? Resources.Load<Sprite>("Sprites/Cards/Img_UI_BackgroundLevelUpgrade") : cardData.GetCardBg("Img_UI_BackgroundLevel");
            upgradeIcon.gameObject.SetActive(canUpgrade);
        }

        /// <summary>
        /// Starts from no material and a white tint, then picks one of three states. A locked card
        /// shows the lock background, hides the price and gets a desaturated icon. An unlocked card
        /// not in the inventory gets a desaturated icon and coin, and its price reads "???". An
        /// owned card gets the default material back on both.
        /// </summary>
        private void SetImageLockVisuals() {
            iconImage.material = null;
            iconImage.color = Color.white;

            bool unlocked = cardData.IsUnlocked();
            bool shouldShowLock = !CardInventoryManager.Instance.HasCardInInventory(cardData.uid);

            // The locked overlay shows for any card missing from the inventory, locked or not.
            cardLockedParent.SetActive(shouldShowLock);
            lockBg.gameObject.SetActive(!unlocked);
            priceParent.SetActive(unlocked);
           
            if (!unlocked) {
                iconImage.material = DesaturateMat;

            } else if (shouldShowLock) {
                iconImage.material = DesaturateMat;
                coinIcon.material = DesaturateMat;
                price.text = "???";

            } else {
                iconImage.material = defaultIconMaterial;
                coinIcon.material = defaultIconMaterial;
            }

            SetUnlockConditionText();
        }

        /// <summary>
        /// Writes only when the field exists and is active itself (activeSelf). A locked card shows
        /// the requirement for its unlock condition, filled with unlockValue. Conditions outside
        /// the four cases leave the text empty. An unlocked card with no available amount shows the
        /// find-the-card text.
        /// </summary>
        private void SetUnlockConditionText(){
            string uCondition = string.Empty;

            if (UnlockConditionTextField != null && UnlockConditionTextField.gameObject.activeSelf) {
                if (!cardData.IsUnlocked()) {
                    switch ((ContentUnlockConditionEnum)cardData.contentUnlockCondition) {
                        case ContentUnlockConditionEnum.Level:
                            uCondition = Localization.Instance.GetLocalizedString("CardStat_Level_Required", cardData.unlockValue);
                            break;
                        case ContentUnlockConditionEnum.Population:
                            uCondition = Localization.Instance.GetLocalizedString("CardStat_Population_Required", cardData.unlockValue);
                            break;
                        case ContentUnlockConditionEnum.Popularity:
                            uCondition = Localization.Instance.GetLocalizedString("CardStat_Popularity_Required", cardData.unlockValue);
                            break;
                        case ContentUnlockConditionEnum.CompanyValue:
                            uCondition = Localization.Instance.GetLocalizedString("CardStat_CompanyValue_Required", cardData.unlockValue);
                            break;
                    }
                } else if (!IsAvailable()) {
                    uCondition = Localization.Instance.GetLocalizedString(CardWidget.FIND_THE_CARD_LOC_KEY);
                }

                UnlockConditionTextField.text = uCondition;
            }
        }

        /// <summary>
        /// A non-null owner means the pool still tracks this widget. IPoolable.Destroy clears owner
        /// first, so destruction by the pool itself does not log.
        /// </summary>
        private void OnDestroy() {
            if (owner != null) {
                DebugTools.LogError("Card Widget is part of a Pool but has been destroyed from outside; pool will be corrupted");
            }
        }
        
        //==================================================================================
        public void HandleEvent(IComparable gameEvent, object data) {
            // Only CountChanged is handled, and its data is cast to VehicleCountEventData.
            if (gameEvent is VehicleCountEvent) {
                switch ((VehicleCountEvent)gameEvent) {
                    case VehicleCountEvent.CountChanged:
                        var countData = (VehicleCountEventData)data;

                        HandleCountChanged(countData.cardId, countData.availableCount);

                        break;
                }
            }
        }

        //==================================================================================

        private void HandleCountChanged(int cardId, int count) {
            // Every registered widget receives each count event. Only the widget whose card id
            // matches stores the count as its override, which refreshes the gauge.
            if (cardData.uid != cardId) {
                return;
            }
            SetTempAvailableAmount(count);
        }

        //===================================================
        #region Poolable Interface
        void IPoolable.Destroy() {
            owner = null;
            Destroy(gameObject);
        }

        void IPoolable.Init(AbstractPool owner) {
            this.owner = owner;
        }

        /// <summary>
        /// Clearing the override means a reused widget reads the inventory again until a new count
        /// event arrives.
        /// </summary>
        void IPoolable.OnAllocate() {
            EventRelay.Register(this, typeof(VehicleCountEvent));
            this.temporaryAmount = CardWidget.NO_TEMP_AMOUNT;
        }

        void IPoolable.OnDeallocate() {
            EventRelay.Unregister(this, typeof(VehicleCountEvent));
        }
        #endregion
    }
}
