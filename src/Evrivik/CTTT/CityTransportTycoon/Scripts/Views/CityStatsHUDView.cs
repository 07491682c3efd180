/*
 * Drives the city stat readouts at the top of the HUD: player level and XP bar, city value,
 * population, satisfaction, building limit, hearts, coins and credits. Awake reads starting
 * values, creates one NumeralTweener per currency, subscribes to wallet and XP events, builds the
 * detail panels and tooltips from Resources, and fills every readout. OnEnable and OnDisable pair
 * the button listeners and the EventRelay registration, and HandleEvent refreshes only the
 * readouts a given city event affects. Clicks toggle panels and tooltips through displayedPanel
 * and displayedTooltip, and XP changes run a coroutine that animates the bar across any level-ups.
 */
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.City.CityManager;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MissionUI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Panels;
using Evrivik.Core.Player;
using System;
using System.Collections;
using Evrivik.CTTT.CityTransportTycoon.Scripts.FX;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    /// <summary>
    /// Handles the player's current "city" stats at the top of the HUD
    /// </summary>
    public class CityStatsHUDView : BaseView, IEventObserver
    {
        #region Constants

        /// <summary>
        /// Prefab paths under a Resources folder, each loaded once in AppendCityStatsPanels; the
        /// currency tooltip prefab also serves the credit and heart tooltips.
        /// </summary>
        private const string PLAYER_LEVEL_ASSET_PATH = "Views/Panels/PlayerLevel";
        private const string CITY_VALUE_ASSET_PATH = "Views/Panels/CityValue";
        private const string CITY_PEEPS_ASSET_PATH = "Views/Panels/CityPeeps";
        private const string CITY_SATISFACTION_ASSET_PATH = "Views/Panels/CitySatisfaction";
        private const string CURRENCY_TOOLTIP_ASSET_PATH = "Views/Panels/CurrencyTooltip";
        private const string BUILDING_LIMIT_TOOLTIP_ASSET_PATH = "Views/Panels/BuildingLimitTooltip";

        /// <summary>
        /// Localization keys, resolved again on every tooltip click, so the text follows the
        /// language active at that moment.
        /// </summary>
        private const string LOC_TOOLTIP_DESC_COIN = "tooltip_desc_coin";
        private const string LOC_TOOLTIP_DESC_CREDIT = "tooltip_desc_credit";
        private const string LOC_TOOLTIP_DESC_HEART = "tooltip_desc_heart";
        private const string LOC_TOOLTIP_DESC_BUILDING_LIMIT = "tooltip_desc_building_limits";

        /// <summary>
        /// Duration of one XP bar segment; each crossed level adds one more segment, so a double
        /// level-up takes about three times this.
        /// </summary>
        private const float XP_BAR_ANIMATION_TIME = 0.5f;
        /// <summary>
        /// Passed to both currency tweeners as the time they take to reach a new target balance.
        /// </summary>
        private const float COINS_CREDITS_ANIMATION_TIME = 0.5f;

        #endregion

        #region Inspector Fields

        /// <summary>
        /// Button that hosts the PlayerLevelPanel and is the homing target for HUDStatsPlayerLevel
        /// effects; UpdateXPBar declares a local with the same name.
        /// </summary>
        [SerializeField]
        private Button playerLevel;
        [SerializeField]
        private Text playerLevelValue;
        [SerializeField]
        private Image experienceFillImage;

        [Header("City Value")]
        [SerializeField]
        private Button cityValue;
        [SerializeField]
        private Text cityValueValue;

        [Header("Population")]
        [SerializeField]
        private Button peeps;
        [SerializeField]
        private Text peepsValue;

        [Header("Satisfaction")]
        [SerializeField]
        private Button satisfaction; 
        [SerializeField]
        private Text satisfactionValue;

        [Header("Building Limit")]
        [SerializeField]
        private Button buildingLimit;
        /// <summary>
        /// The building-limit tooltip is parented to this text rather than to its button, and
        /// UpdateBuildingLimitUI tints it red at or above the limit.
        /// </summary>
        [SerializeField]
        private Text buildingLimitValue;

        [Header("Heart")]
        [SerializeField]
        private Button heartTotal;
        [SerializeField]
        private Text heartTotalValue;

        [Header("Currency")]
        [SerializeField]
        private Button coinTotal;
        [SerializeField]
        private Text coinTotalValue;
        [SerializeField]
        private Button creditTotal;
        [SerializeField]
        private Text creditTotalValue;
        /// <summary>
        /// Both add buttons open the same store view.
        /// </summary>
        [SerializeField]
        private Button addCoinsButton;
        [SerializeField]
        private Button addCreditButton;

        /// <summary>
        /// Dispatches OpenSettingsView, which this view also receives and which closes any open
        /// panel or tooltip.
        /// </summary>
        [Space]
        [SerializeField]
        private Button settingsButton;

        #endregion

        #region Private Properties

        private PlayerLevelPanel playerLevelPanel;
        private CityValuePanel cityValuePanel;                                    // Shows the city value details (population, sat, business earnings)
        private CityPeepsPanel peepsPanel;                                  // Shows a breakdown of the city's population by peep types
        private CitySatisfactionPanel satisfactionPanel;                    // Shows a breakdown of the city's external factors leading to the city's satisfaction level
        private BaseTooltip coinTooltip;                                 // Brief describing what a coin is
        private BaseTooltip creditTooltip;                               // Brief describing what a credit is
        private BaseTooltip heartTooltip;                                // Brief describing what a heart is
        private BaseTooltip buildingLimitTooltip;                        // Brief describing what the building limit is

        /// <summary>
        /// The one panel and the one tooltip currently shown; the toggle methods keep at most one
        /// of the two non-null.
        /// </summary>
        private BasePanel displayedPanel;
        private BaseTooltip displayedTooltip;

        /// <summary>
        /// Snapshot of what the XP bar currently shows, used as the start point of the next
        /// animation and refreshed only when UpdateXPBar finishes.
        /// </summary>
        private int lastXPNeeded;
        private int lastXP;
        private int lastPlayerLevel;

        /// <summary>
        /// Added in Awake; they report intermediate balances through OnValueChanged while they move
        /// toward TargetValue.
        /// </summary>
        private NumeralTweener coinsNumeralTweener;
        private NumeralTweener creditsNumeralTweener;

        /// <summary>
        /// The same array is passed to Register and Unregister, so both calls cover exactly these
        /// three event types.
        /// </summary>
        private readonly Type[] relayEventTypes = new[]
        {
            typeof(CityEvent),
            typeof(CityStatsEvent),
            typeof(CityStateEvent)
        };

        #endregion

        #region Events

        /// <summary>
        /// Called by EventRelay for the registered event types; data is used only for PlayFX.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is CityEvent)
            {
                switch ((CityEvent)gameEvent)
                {
                    case CityEvent.BuildingPlaced:
                    case CityEvent.BuildingRemoved:
                        UpdateBuildingLimitUI();
                        break;
                }
            }

            // A separate if, not an else-if, so the CityEvent check above and this chain are both
            // evaluated for every event.
            if (gameEvent is CityStatsEvent)
            {
                switch ((CityStatsEvent)gameEvent)
                {
                    case CityStatsEvent.PopulationChanged:
                        UpdatePeepsUI();
                        break;

                    case CityStatsEvent.EnvironmentChanged:
                    case CityStatsEvent.PopularityChanged:
                    case CityStatsEvent.CoverageChanged:
                        UpdateSatisfactionUI();
                        break;
                    // data is expected to be a GameObject carrying a HomingObjectGenerator;
                    // anything else is ignored by PlayFX.
                    case CityStatsEvent.PlayFX:
                        PlayFX(data);
                        break;
                    // The panel content is refreshed along with the readout so an open city value
                    // panel does not show stale figures.
                    case CityStatsEvent.CompanyValueChanged:
                        cityValuePanel.UpdateContent();
                        UpdateCityValueUI();
                        break;
                }
            }
            else if (gameEvent is CityStateEvent)
            { 
                switch ((CityStateEvent)gameEvent) 
                {
                    // Entering any of these city states, or opening settings, closes whichever
                    // panel or tooltip is open.
                    case CityStateEvent.OverviewStateEntered:
                    case CityStateEvent.InfrastructureStateEntered:
                    case CityStateEvent.SelectBuildingStateEntered:
                    case CityStateEvent.TransportLinesStateEntered:
                    case CityStateEvent.BuildingCityStateEntered:
                    case CityStateEvent.HeatmapStateEntered:
                    case CityStateEvent.OpenSettingsView:
                        HideOtherPanelsAndTooltips();
                    break;
                } 
            }

    }

    #endregion

    #region Monobehavior

    /// <summary>
    /// Unity runs Awake before OnEnable, so the tweeners, panels and snapshots exist before click
    /// listeners and relay events can reach them.
    /// </summary>
    void Awake()
        {
            /* Cache initial wallet balances and tween to their actual values during HUD onEnable 
             * to avoid tweening in from zero
             */
            long accountedCoinBalance = Player.Wallet.GetCoinBalance();
            long accountedCreditBalance = Player.Wallet.GetCreditBalance();

            // The texts are set directly because the tweener listeners are only attached in
            // OnEnable; tweeners start at the current balance so they do not count up from zero.
            coinTotalValue.text = accountedCoinBalance.ToString();
            creditTotalValue.text = accountedCreditBalance.ToString();

            coinsNumeralTweener = gameObject.AddComponent<NumeralTweener>();
            coinsNumeralTweener.Initialize(accountedCoinBalance, COINS_CREDITS_ANIMATION_TIME);
            creditsNumeralTweener = gameObject.AddComponent<NumeralTweener>();
            creditsNumeralTweener.Initialize(accountedCreditBalance, COINS_CREDITS_ANIMATION_TIME);

            Player.Wallet.CoinWalletUpdated += UpdateCoinDisplayValue;
            Player.Wallet.CreditWalletUpdated += UpdateCreditsDisplayValue;

            // A static event, so the handler stays attached until OnDestroy, not just while the
            // view is enabled.
            PlayerLevel.OnXPChanged += OnXPUpdated;

            AppendCityStatsPanels();
            // lastXPNeeded must be set before UpdateExperienceFillUI, which divides by it.
            lastPlayerLevel = Player.PlayerLevel.CurrentLevelData.currentLevel;
            lastXP = Player.PlayerLevel.CurrentLevelData.currentXP;
            lastXPNeeded = Player.PlayerLevel.LevelData.xpNeeded;

            UpdatePlayerLevelUI();
            UpdateExperienceFillUI();
            UpdateCityValueUI();
            UpdatePeepsUI();
            UpdateSatisfactionUI();
            UpdateBuildingLimitUI();
        }

        /// <summary>
        /// Removes the wallet and XP subscriptions made in Awake and stops any running XP bar
        /// animation.
        /// </summary>
        void OnDestroy()
        {
            Player.Wallet.CoinWalletUpdated -= UpdateCoinDisplayValue;
            Player.Wallet.CreditWalletUpdated -= UpdateCreditsDisplayValue;

            coinsNumeralTweener.OnValueChanged.RemoveListener(UpdateCoinUI);
            creditsNumeralTweener.OnValueChanged.RemoveListener(UpdateCreditUI);

            PlayerLevel.OnXPChanged -= OnXPUpdated;

            StopAllCoroutines();
        }

        /// <summary>
        /// Every listener added here has a matching removal in OnDisable, so re-enabling the view
        /// does not stack duplicate handlers.
        /// </summary>
        void OnEnable()
        {
            playerLevel.onClick.AddListener(OnPlayerLevelClicked);
            cityValue.onClick.AddListener(OnCityValueClicked);
            peeps.onClick.AddListener(OnPeepsClicked);
            satisfaction.onClick.AddListener(OnSatisfactionClicked);
            buildingLimit.onClick.AddListener(OnBuildingLimitClicked);
            heartTotal.onClick.AddListener(OnHeartClicked);
            coinTotal.onClick.AddListener(OnCoinClicked);
            creditTotal.onClick.AddListener(OnCreditClicked);
            addCoinsButton.onClick.AddListener(OnAddCoinsClicked);
            addCreditButton.onClick.AddListener(OnAddCreditClicked);

            settingsButton.onClick.AddListener(OnSettingsButtonPressed);

            coinsNumeralTweener.OnValueChanged.AddListener(UpdateCoinUI);
            creditsNumeralTweener.OnValueChanged.AddListener(UpdateCreditUI);

            EventRelay.Register(this, relayEventTypes);
        }

        void OnDisable()
        {
            playerLevel.onClick.RemoveListener(OnPlayerLevelClicked);
            cityValue.onClick.RemoveListener(OnCityValueClicked);
            peeps.onClick.RemoveListener(OnPeepsClicked);
            satisfaction.onClick.RemoveListener(OnSatisfactionClicked);
            heartTotal.onClick.RemoveListener(OnHeartClicked);
            buildingLimit.onClick.RemoveListener(OnBuildingLimitClicked);
            coinTotal.onClick.RemoveListener(OnCoinClicked);
            creditTotal.onClick.RemoveListener(OnCreditClicked);
            addCoinsButton.onClick.RemoveListener(OnAddCoinsClicked);
            addCreditButton.onClick.RemoveListener(OnAddCreditClicked);

            settingsButton.onClick.RemoveListener(OnSettingsButtonPressed);

            EventRelay.Unregister(this, relayEventTypes);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Load all the city stats panels and childs them to their respective views
        /// </summary>
        private void AppendCityStatsPanels()
        {
            // SetParent with worldPositionStays false keeps each prefab's local layout relative to
            // its button.
            var playerLevelPrefab = Resources.Load<PlayerLevelPanel>(PLAYER_LEVEL_ASSET_PATH);
            playerLevelPanel = Instantiate(playerLevelPrefab);
            playerLevelPanel.transform.SetParent(playerLevel.transform, false);

            var cityValuePrefab = Resources.Load<CityValuePanel>(CITY_VALUE_ASSET_PATH);
            cityValuePanel = Instantiate(cityValuePrefab);
            cityValuePanel.transform.SetParent(cityValue.transform, false);

            var cityPeepsPrefab = Resources.Load<CityPeepsPanel>(CITY_PEEPS_ASSET_PATH);
            peepsPanel = Instantiate(cityPeepsPrefab);
            peepsPanel.transform.SetParent(peeps.transform, false);

            var citySatisfactionPrefab = Resources.Load<CitySatisfactionPanel>(CITY_SATISFACTION_ASSET_PATH);
            satisfactionPanel = Instantiate(citySatisfactionPrefab);
            satisfactionPanel.transform.SetParent(satisfaction.transform, false);

            //Tooltips
            var currencyTooltipPrefab = Resources.Load<BaseTooltip>(CURRENCY_TOOLTIP_ASSET_PATH);
            coinTooltip = Instantiate(currencyTooltipPrefab);
            coinTooltip.transform.SetParent(coinTotal.transform, false);
        
            var buildingLimitTooltipPrefab = Resources.Load<BaseTooltip>(BUILDING_LIMIT_TOOLTIP_ASSET_PATH);
            buildingLimitTooltip = Instantiate(buildingLimitTooltipPrefab);
            buildingLimitTooltip.transform.SetParent(buildingLimitValue.transform, false);

            creditTooltip = Instantiate(currencyTooltipPrefab);
            creditTooltip.transform.SetParent(creditTotal.transform, false);

            heartTooltip = Instantiate(currencyTooltipPrefab);
            heartTooltip.transform.SetParent(heartTotal.transform, false);
        }

        /// <summary>
        /// The argument is ignored; the coroutine reads level and XP from Player itself, and each
        /// call starts its own coroutine.
        /// </summary>
        private void OnXPUpdated(int currentXP)
        {
            StartCoroutine(UpdateXPBar());
        }

        private void UpdatePlayerLevelUI()
        {
            playerLevelValue.text = Player.PlayerLevel.CurrentLevelData.currentLevel.ToString();
        }

        private void UpdateExperienceFillUI()
        {
            // Fill is the snapshot ratio, e.g. lastXP 30 with lastXPNeeded 120 gives 0.25.
            float newExperienceFillAmount = (float)lastXP / (float)lastXPNeeded;
            experienceFillImage.fillAmount = newExperienceFillAmount;
        }

        /// <summary>
        /// With a tweener, setting TargetValue lets it count toward the new balance and write each
        /// step through UpdateCoinUI; without one the balance is written at once.
        /// </summary>
        private void UpdateCoinDisplayValue()
        {
            if (coinsNumeralTweener != null)
            {
                coinsNumeralTweener.TargetValue = Player.Wallet.GetCoinBalance();
            }
            else
            {
                UpdateCoinUI(Player.Wallet.GetCoinBalance());
            }
        }

        /// <summary>
        /// Same path as the coin version, using the credit tweener and balance.
        /// </summary>
        private void UpdateCreditsDisplayValue()
        {
            if (creditsNumeralTweener != null)
            {
                creditsNumeralTweener.TargetValue = Player.Wallet.GetCreditBalance();
            }
            else
            {
                UpdateCreditUI(Player.Wallet.GetCreditBalance());
            }
        }

        private void UpdateCoinUI(long displayValue)
        {
            coinTotalValue.text = displayValue.ToString();
        }

        private void UpdateCreditUI(long displayValue)
        {
            creditTotalValue.text = displayValue.ToString();
        }

        private void UpdateCityValueUI()
        {
            cityValueValue.text = CityStats.CompanyValueCalculator.TotalCompanyValue.ToString();
        }

        private void UpdatePeepsUI()
        {
            // Population is the sum of workers, shoppers and tourists, e.g. 40 + 25 + 10 shows 75.
            int totalPeeps = CityStats.TotalWorkers + CityStats.TotalShoppers + CityStats.TotalTourists;
            peepsValue.text = totalPeeps.ToString();
        }

        private void UpdateSatisfactionUI()
        {
            // Shown as a percentage, e.g. a global value of 82 reads "82%".
            satisfactionValue.text = CityStats.SatisfactionTracker.GlobalValue.ToString() + "%";
        }

        private void UpdateBuildingLimitUI()
        {
            int totalBuildings = CityStats.TotalCityEntities;
            // E.g. 12 entities with a limit of 15 shows "12/15" in white; at 15/15 or above it
            // turns red.
            int totalBuildingLimit = BaseSingleton<GameDatabase>.Instance.GetCurrentBuildingLimit();
            buildingLimitValue.text = string.Format("{0}/{1}", totalBuildings, totalBuildingLimit);
            buildingLimitValue.color = (totalBuildings < totalBuildingLimit) ? Color.white : Color.red;
        }

        /// <summary>
        /// Toggle selected panels
        /// </summary>
        #region EventListeners

        private void OnPlayerLevelClicked()
        {
            // Click handlers route to TogglePanel for the detail panels and to ToggleTooltip with
            // a localized description for the tooltips.
            TogglePanel(playerLevelPanel);
        }

        private void OnCityValueClicked()
        {
            TogglePanel(cityValuePanel);
        }

        private void OnPeepsClicked()
        {
            TogglePanel(peepsPanel);
        }

        private void OnSatisfactionClicked()
        {
            TogglePanel(satisfactionPanel);
        }

        private void OnHeartClicked()
        {
            ToggleTooltip(heartTooltip, BaseSingleton<Localization>.Instance.GetLocalizedString(LOC_TOOLTIP_DESC_HEART));
        }

        private void OnBuildingLimitClicked()
        {
            ToggleTooltip(buildingLimitTooltip, BaseSingleton<Localization>.Instance.GetLocalizedString(LOC_TOOLTIP_DESC_BUILDING_LIMIT));
        }

        private void OnCoinClicked()
        {
            ToggleTooltip(coinTooltip, BaseSingleton<Localization>.Instance.GetLocalizedString(LOC_TOOLTIP_DESC_COIN));
        }

        private void OnCreditClicked()
        {
            ToggleTooltip(creditTooltip, BaseSingleton<Localization>.Instance.GetLocalizedString(LOC_TOOLTIP_DESC_CREDIT));
        }

        #endregion


        /// <summary>
        /// Clicking the panel already shown hides it; any other panel first closes whatever panel
        /// or tooltip is open, then shows itself and plays the pop-in sound.
        /// </summary>
        private void TogglePanel(BasePanel targetPanel)
        {
            if (displayedPanel == targetPanel)
            {
                targetPanel.Hide();
                displayedPanel = null;
            }
            else
            {
                HideOtherPanelsAndTooltips();
                targetPanel.Show();
                displayedPanel = targetPanel;

                EventRelay.Dispatch(AudioEvents.PopIn);
            }
        }

        /// <summary>
        /// Same toggle rule as TogglePanel, but no sound, and the description is passed to Show
        /// each time it opens.
        /// </summary>
        private void ToggleTooltip(BaseTooltip targetTooltip, string desc)
        {
            if (displayedTooltip == targetTooltip)
            {
                targetTooltip.Hide();
                displayedTooltip = null;
            }
            else
            {
                HideOtherPanelsAndTooltips();
                targetTooltip.Show(desc);
                displayedTooltip = targetTooltip;
            }
        }

        /// <summary>
        /// Shared by both toggles and by the city state events so only one popup is ever left open.
        /// </summary>
        private void HideOtherPanelsAndTooltips()
        {
            if (displayedPanel != null)
            {
                displayedPanel.Hide();
                displayedPanel = null;
            }

            if (displayedTooltip != null)
            {
                displayedTooltip.Hide();
                displayedTooltip = null;
            }
        }

        private void OnAddCoinsClicked()
        {
            ViewManager.Instance.AddView(View.StoreView);
        }

        private void OnAddCreditClicked()
        {
            ViewManager.Instance.AddView(View.StoreView);
        }

        private void OnSettingsButtonPressed()
        {
            // Routed through EventRelay rather than opening a view directly, so this HUD reacts to
            // it like any other state change.
            EventRelay.Dispatch(CityStateEvent.OpenSettingsView);
        }

        /// <summary>
        /// Update the experience bar and appropriate UI
        /// </summary>
        private IEnumerator UpdateXPBar()
        {
            // Animates in segments. If the level changed since the last snapshot, it fills from
            // lastXP to full, then runs one 0-to-full segment per further level, then fills from
            // zero to the new XP; otherwise it runs only the last segment. E.g. snapshot level 3
            // with XP 80 of 100, now level 5 with XP 20 of 150: 0.8 to 1.0, 0 to 1.0, then 0 to
            // about 0.13.
            float totalTime = XP_BAR_ANIMATION_TIME;
            float timeElapsed = 0;
            float startValue = lastXP;
            float endValue = lastXPNeeded;
            // Counts levels already animated; it starts from the snapshot so the loop below knows
            // how many full segments remain.
            int playerLevel = lastPlayerLevel;

            float newXP = 0.0f;

            EventRelay.Dispatch(AudioEvents.StartXpBarFill);

            if (lastPlayerLevel != Player.PlayerLevel.CurrentLevelData.currentLevel)
            {
                while (timeElapsed < totalTime)
                {
                    timeElapsed += Time.deltaTime;
                    // Mathf.Lerp clamps t to 1, so overshooting totalTime on the last frame still
                    // ends exactly at endValue.
                    newXP = Mathf.Lerp(startValue, endValue, timeElapsed / totalTime);
                    // Dividing by the old lastXPNeeded while endValue equals it makes these
                    // segments end at a fill of exactly 1.
                    newXP = (newXP / lastXPNeeded);
                    experienceFillImage.fillAmount = newXP;
                    yield return null;
                }

                playerLevel += 1;
                // The label shows Player's current level, not the local counter, so it already
                // reads the final level after the first level-up.
                UpdatePlayerLevelUI();
                EventRelay.Dispatch(AudioEvents.LevelUp);

                // One more full segment for every level still crossed, each restarting from an
                // empty bar.
                while (playerLevel < Player.PlayerLevel.CurrentLevelData.currentLevel)
                {
                    timeElapsed = 0f;
                    startValue = 0f;

                    while (timeElapsed < totalTime)
                    {
                        timeElapsed += Time.deltaTime;
                        newXP = Mathf.Lerp(startValue, endValue, timeElapsed / totalTime);
                        newXP = (newXP / lastXPNeeded);
                        experienceFillImage.fillAmount = newXP;
                        yield return null;
                    }

                    playerLevel += 1;
                    UpdatePlayerLevelUI();
                    EventRelay.Dispatch(AudioEvents.LevelUp);
                }

                // Resets timing and start so the final segment begins from an empty bar of the new
                // level.
                timeElapsed = 0f;
                startValue = 0f;

                // Re-reads the building limit after a level change, as GameDatabase supplies the
                // current limit.
                UpdateBuildingLimitUI();
            }

            // The final segment targets the current XP, normalized by the requirement of the
            // current level.
            endValue = Player.PlayerLevel.CurrentLevelData.currentXP;
            lastXPNeeded = Player.PlayerLevel.LevelData.xpNeeded;

            while (timeElapsed < totalTime)
            {
                timeElapsed += Time.deltaTime;
                newXP = Mathf.Lerp(startValue, endValue, timeElapsed / totalTime);
                newXP = (newXP / lastXPNeeded);
                experienceFillImage.fillAmount = newXP;
                yield return null;
            }

            EventRelay.Dispatch(AudioEvents.StopXpBarFill);
            // The snapshot is refreshed only here, so a coroutine stopped early leaves the
            // previous values in place.
            lastXPNeeded =Player.PlayerLevel.LevelData.xpNeeded;
            lastXP = Player.PlayerLevel.CurrentLevelData.currentXP;
            lastPlayerLevel = Player.PlayerLevel.CurrentLevelData.currentLevel;
            UpdatePlayerLevelUI();
        }

        private void PlayFX(object fx)
        {
            // Anything that is not a GameObject is ignored.
            if (!(fx is GameObject))
            {
                return;
            }

            var generator = ((GameObject) fx).GetComponent<HomingObjectGenerator>();
            if (generator != null)
            {
                // While the mission view is active, the effect is reparented beside it so it is
                // not placed under this HUD.
                if (ViewManager.Instance.IsActiveView(View.MissionView))
                {
                    var view = FindObjectOfType<MissionView>();
                    generator.transform.parent = view.transform.parent;
                }
                else
                {
                    generator.transform.parent = transform;
                }
                
                // Each target type is mapped to the world position of its HUD button; the
                // generator plays even for a type not listed here.
                switch (generator.Destination)
                {
                    case HomingObjectGenerator.FXTargetType.HUDStatsPlayerLevel:
                        generator.SetDestination(playerLevel.transform.position);
                        break;
                    case HomingObjectGenerator.FXTargetType.HUDStatsCity:
                        generator.SetDestination(cityValue.transform.position);
                        break;
                    case HomingObjectGenerator.FXTargetType.HUDStatsPeeps:
                        generator.SetDestination(peeps.transform.position);
                        break;
                    case HomingObjectGenerator.FXTargetType.HUDStatsSatisfaction:
                        generator.SetDestination(satisfaction.transform.position);
                        break;
                    case HomingObjectGenerator.FXTargetType.HUDStatsHearts:
                        generator.SetDestination(heartTotal.transform.position);
                        break;
                    case HomingObjectGenerator.FXTargetType.HUDStatsCoins:
                        generator.SetDestination(coinTotal.transform.position);
                        break;
                    case HomingObjectGenerator.FXTargetType.HUDStatsCredits:
                        generator.SetDestination(creditTotal.transform.position);
                        break;
                }
                generator.Play();
            }
        }
    }
        #endregion

}
