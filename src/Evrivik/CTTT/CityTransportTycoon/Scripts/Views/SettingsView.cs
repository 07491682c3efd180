/*
 * Runs the in-game settings panel, which has four pages (general, options, versions, languages)
 * switched by tab buttons, along with account, audio, support and language controls. Each time the
 * panel is enabled, it wires up every button and toggle listener. Initialize then reads the
 * current state from the social platform manager, AudioManager, build info, the game database,
 * PlayFab and Localization to fill the widgets. Disabling the panel undoes that wiring in reverse
 * order. While enabled, it also listens for PlayFab login success and for SocialPlatformEvents
 * through EventRelay, so the player id and the Facebook login/logout groups stay current if they
 * change while the panel is open. User actions are handed to those singletons or dispatched as
 * relay events rather than kept here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Copper.Module;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Utils;
using Evrivik.Core.Audio;
using Evrivik.Core.Events;
using Evrivik.Core.HelpshiftImplementation;
using Evrivik.Core.L10N;
using Evrivik.Core.Social.Playfab;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule.Player;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Social;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class SettingsView : BaseView, IEventObserver
    {
        /// <summary>
        /// These are localization keys. The privacy and terms keys are resolved into the URLs that
        /// get opened, so the localization tables supply the link for each language.
        /// </summary>
        private const string UNKNOWN_PLAYER_STRING_ID = "options__unknown_player";
        private const string PRIVACY_POLICY_KEY = "view__settings__privacy_policy__link";
        private const string TERMS_OF_SERVICE_KEY = "view__settings__terms_of_service__link";

        /// <summary>
        /// These are the event enum types this view registers for with EventRelay while enabled.
        /// HandleEvent only branches on SocialPlatformEvents, so any type added here also needs a
        /// branch there.
        /// </summary>
        private static readonly Type[] relayEventTypes =
        {
            typeof(SocialPlatformEvents)
        };

        [SerializeField]
        [Header("Panel items")]
        private Button closeButton = null;
        /// <summary>
        /// Closes the panel first and then asks, through EventRelay, for the design tools view to
        /// open.
        /// </summary>
        [SerializeField]
        private Button designToolsButton = null;
        /// <summary>
        /// Shows the PlayFab id once PlayFab reports a login, and a localized placeholder
        /// otherwise. It is refreshed by UpdatePlayerId.
        /// </summary>
        [SerializeField]
        private Text playfabID = null;

        /// <summary>
        /// These are the page roots. OnTabSelected activates only the root that matches the chosen
        /// tab and deactivates the rest.
        /// </summary>
        [SerializeField]
        [Header("UI Page Navigation")]
        private GameObject generalMenu = null;
        [SerializeField]
        private GameObject optionsMenu = null;
        [SerializeField]
        private GameObject versionsMenu = null;
        [SerializeField]
        private GameObject languagesMenu = null;
        [SerializeField]
        private Button generalButton = null;
        [SerializeField]
        private Button optionsButton = null;
        [SerializeField]
        private Button versionsButton = null;
        [SerializeField]
        private Button languageButton = null;
        /// <summary>
        /// These toggles hold the visual on/off state of each tab button. OnTabSelected sets them
        /// together with the page roots so the highlighted tab matches the visible page.
        /// </summary>
        [SerializeField]
        private GameObjectToggle generalTabToggle = null;
        [SerializeField]
        private GameObjectToggle optionsTabToggle = null;
        [SerializeField]
        private GameObjectToggle versionsTabToggle = null;
        [SerializeField]
        private GameObjectToggle languageTabToggle = null;

        [Header("General Page")]
        [SerializeField]
        private Button privacyPolicyButton = null;
        [SerializeField]
        private Button termsOfServiceButton = null;
        [SerializeField]
        private Button creditsButton = null;
        [SerializeField]
        private Button helpButton = null; 
        [SerializeField]
        private Button contactUsButton = null;
        /// <summary>
        /// SetupFBLoginButton and SetupFBLogoutButton each show one of these two groups and hide
        /// the other.
        /// </summary>
        [SerializeField]
        private GameObject facebookLoginGroup = null;
        [SerializeField]
        private Button facebookLoginButton = null;
        [SerializeField]
        private GameObject facebookLogoutGroup = null;
        [SerializeField]
        private Button facebookLogoutButton = null;
        /// <summary>
        /// Keeps its current sprite when the social manager returns no picture.
        /// </summary>
        [SerializeField]
        private Image facebookAvatar = null;

        [Header("Options Page")]
        [SerializeField]
        private GameObjectToggle sfxGameObjectToggle = null;
        [SerializeField]
        private GameObjectToggle musicGameObjectToggle = null;
        [SerializeField]
        private Toggle sfxToggle = null;
        [SerializeField]
        private Toggle musicToggle = null;

        [Header("Versions Page")]
        [SerializeField]
        private Text buildNumber = null;
        [SerializeField]
        private Text databaseVersion = null;
        [SerializeField]
        private Text visualSettingsText = null;
        [SerializeField]
        private Text environment = null;

        /// <summary>
        /// There is one toggle per supported language. Their handlers all forward to
        /// OnLanguageSelected with their own language value and toggle.
        /// </summary>
        [Header("Language Page")]
        [SerializeField]
        private Toggle langToggleEnglish = null;
        [SerializeField]
        private Toggle langToggleFrench = null;
        [SerializeField]
        private Toggle langToggleItalian = null;
        [SerializeField]
        private Toggle langToggleGerman = null;
        [SerializeField]
        private Toggle langToggleSpanish = null;
        [SerializeField]
        private Toggle langTogglePortugueseBR = null;
        [SerializeField]
        private Toggle langToggleDutch = null;
        [SerializeField]
        private Toggle langToggleRussian = null;
        [SerializeField]
        private Toggle langToggleSwedish = null;
        /// <summary>
        /// A single highlight and a single checkmark are shared by all language toggles.
        /// SetBackgroundSelection moves them under the selected toggle instead of each toggle
        /// owning its own.
        /// </summary>
        [SerializeField]
        private Transform selectionBackground = null;
        [SerializeField]
        private Transform selectionCheckmark = null;

        /// <summary>
        /// Destroyed in Awake whenever it is assigned, so it never appears in the running panel.
        /// </summary>
        [SerializeField]
        [Header("Debug items")]
        private Button debugButton = null;

        /// <summary>
        /// This is the page Initialize opens on each enable. It starts at General.
        /// </summary>
        private SelectedTab currentTab = SelectedTab.General;

        private ScaleUpOnEnable scaleUpOnEnable = null;

        /// <summary>
        /// EventRelay calls this for the types in relayEventTypes. The type test is needed because
        /// gameEvent is typed only as IComparable. FacebookPicReceived reruns the logout setup only
        /// to load the newly arrived avatar. Other SocialPlatformEvents values pass through without
        /// effect.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is SocialPlatformEvents)
            {
                switch ((SocialPlatformEvents)gameEvent)
                {
                    case SocialPlatformEvents.FacebookConnected:
                    {
                        this.SetupFBLogoutButton();
                        break;
                    }
                    case SocialPlatformEvents.FacebookDisconnected:
                    {
                        this.SetupFBLoginButton();
                        break;
                    }
                    case SocialPlatformEvents.FacebookPicReceived:
                    {
                        this.SetupFBLogoutButton();
                        break;
                    }
                }
            }
        }

        private void Awake()
        {
            if (this.debugButton != null)
            {
                GameObject.Destroy(this.debugButton.gameObject);
            }

            // A ScaleUpOnEnable component must be on the same GameObject. Without it, GetComponent
            // returns null and the next line throws.
            scaleUpOnEnable = GetComponent<ScaleUpOnEnable>();
            scaleUpOnEnable.InitialScale = Vector3.one;
        }

        private void OnEnable()
        {
            // Listeners are attached before Initialize runs, so the isOn writes inside OnSfxToggle
            // and OnMusicToggled can fire onValueChanged and re-enter those handlers. The
            // re-entered call writes the same state again, and Unity's Toggle does not raise the
            // event when isOn is unchanged, so this settles after one extra pass.
            this.AddListeners();
            this.Initialize();

            // Subscribing with += on each enable works only because OnDisable removes the same
            // handler. Otherwise each open/close cycle would add another UpdatePlayerId call to
            // the singleton's event.
            BaseSingleton<PlayfabManager>.Instance.LoginSuccess += UpdatePlayerId;
            EventRelay.Register(this, SettingsView.relayEventTypes);
        }

        private void OnDisable()
        {
            // Teardown runs in the reverse order of OnEnable, so relay events and login callbacks
            // stop reaching the view before its widget listeners are removed.
            EventRelay.Unregister(this, SettingsView.relayEventTypes);
            BaseSingleton<PlayfabManager>.Instance.LoginSuccess -= UpdatePlayerId;

            this.RemoveListeners();
        }

        /// <summary>
        /// Each AddListener here needs a matching RemoveListener in RemoveListeners. UnityEvent
        /// keeps repeated registrations, so a missing removal would make that handler run twice
        /// after the next enable. Every referenced field must be assigned in the inspector, or
        /// enabling the panel throws.
        /// </summary>
        private void AddListeners()
        {
            this.generalButton.onClick.AddListener(this.OnGeneralButtonPressed);
            this.optionsButton.onClick.AddListener(this.onOptionsButtonPressed);
            this.versionsButton.onClick.AddListener(this.OnTechButtonPressed);
            this.languageButton.onClick.AddListener(this.OnLanguageButtonPressed);
            this.facebookLoginButton.onClick.AddListener(this.OnFacebookLoginPressed);
            this.facebookLogoutButton.onClick.AddListener(this.OnFacebookLogoutPressed);
            this.sfxToggle.onValueChanged.AddListener(this.OnSfxToggle);
            this.musicToggle.onValueChanged.AddListener(this.OnMusicToggled);
            this.closeButton.onClick.AddListener(this.OnCloseButtonPressed);
            this.designToolsButton.onClick.AddListener(this.OnDesignToolsPressed);
            this.langToggleEnglish.onValueChanged.AddListener(this.OnEnglishSelected);
            this.langToggleFrench.onValueChanged.AddListener(this.OnFrenchSelected);
            this.langTogglePortugueseBR.onValueChanged.AddListener(this.OnPortugueseBRSelected);
            this.langToggleItalian.onValueChanged.AddListener(this.OnItalianSelected);
            this.langToggleGerman.onValueChanged.AddListener(this.OnGermanSelected);
            this.langToggleSpanish.onValueChanged.AddListener(this.OnSpanishSelected);
            this.langToggleDutch.onValueChanged.AddListener(this.OnDutchSelected);
            this.langToggleRussian.onValueChanged.AddListener(this.OnRussianSelected);
            this.langToggleSwedish.onValueChanged.AddListener(this.OnSwedishSelected);
            this.privacyPolicyButton.onClick.AddListener(this.OnPrivacyPolicyButtonPressed);
            this.termsOfServiceButton.onClick.AddListener(this.OnTermsOfServiceButtonPressed);
            this.creditsButton.onClick.AddListener(this.OnCreditsButtonPressed);
            this.helpButton.onClick.AddListener(this.OnHelpButtonPressed);
            this.contactUsButton.onClick.AddListener(this.OnContactUsButtonPressed);
        }

        private void RemoveListeners()
        {
            this.generalButton.onClick.RemoveListener(this.OnGeneralButtonPressed);
            this.optionsButton.onClick.RemoveListener(this.onOptionsButtonPressed);
            this.versionsButton.onClick.RemoveListener(this.OnTechButtonPressed);
            this.languageButton.onClick.RemoveListener(this.OnLanguageButtonPressed);
            this.facebookLoginButton.onClick.RemoveListener(this.OnFacebookLoginPressed);
            this.facebookLogoutButton.onClick.RemoveListener(this.OnFacebookLogoutPressed);
            this.sfxToggle.onValueChanged.RemoveListener(this.OnSfxToggle);
            this.musicToggle.onValueChanged.RemoveListener(this.OnMusicToggled);
            this.closeButton.onClick.RemoveListener(this.OnCloseButtonPressed);
            this.designToolsButton.onClick.RemoveListener(this.OnDesignToolsPressed);
            this.langToggleEnglish.onValueChanged.RemoveListener(this.OnEnglishSelected);
            this.langToggleFrench.onValueChanged.RemoveListener(this.OnFrenchSelected);
            this.langTogglePortugueseBR.onValueChanged.RemoveListener(this.OnPortugueseBRSelected);
            this.langToggleItalian.onValueChanged.RemoveListener(this.OnItalianSelected);
            this.langToggleGerman.onValueChanged.RemoveListener(this.OnGermanSelected);
            this.langToggleSpanish.onValueChanged.RemoveListener(this.OnSpanishSelected);
            this.langToggleDutch.onValueChanged.RemoveListener(this.OnDutchSelected);
            this.langToggleRussian.onValueChanged.RemoveListener(this.OnRussianSelected);
            this.langToggleSwedish.onValueChanged.RemoveListener(this.OnSwedishSelected);
            this.privacyPolicyButton.onClick.RemoveListener(this.OnPrivacyPolicyButtonPressed);
            this.termsOfServiceButton.onClick.RemoveListener(this.OnTermsOfServiceButtonPressed);
            this.creditsButton.onClick.RemoveListener(this.OnCreditsButtonPressed);
            this.helpButton.onClick.RemoveListener(this.OnHelpButtonPressed);
            this.contactUsButton.onClick.RemoveListener(this.OnContactUsButtonPressed);
        }

        /// <summary>
        /// Shown when there is no social login. Only the group visibility changes; the avatar is
        /// left as it was.
        /// </summary>
        private void SetupFBLoginButton()
        {
            this.facebookLoginGroup.SetActive(true);
            this.facebookLogoutGroup.SetActive(false);
        }

        /// <summary>
        /// Shown when logged in. The avatar sprite is replaced only when the social manager
        /// currently has a picture; otherwise it keeps the previous sprite until
        /// FacebookPicReceived triggers this method again.
        /// </summary>
        private void SetupFBLogoutButton()
        {
            this.facebookLoginGroup.SetActive(false);
            this.facebookLogoutGroup.SetActive(true);

            Sprite picture = BaseSingleton<Evrivik.CTTT.CityTransportTycoon.Scripts.Social.SocialPlatformManager>.Instance.GetPicture();

            if (picture != null)
            {
                this.facebookAvatar.sprite = picture;
            }
        }

        private void OnGeneralButtonPressed()
        {
            this.OnTabSelected(SelectedTab.General);
        }

        private void onOptionsButtonPressed()
        {
            this.OnTabSelected(SelectedTab.Options);
        }

        private void OnTechButtonPressed()
        {
            this.OnTabSelected(SelectedTab.Versions);
        }

        private void OnLanguageButtonPressed()
        {
            this.OnTabSelected(SelectedTab.Languages);
        }

        /// <summary>
        /// The settings view is removed through ViewManager before the social login is started.
        /// </summary>
        private void OnFacebookLoginPressed()
        {
            ViewManager.Instance.RemoveView(View.SettingsView, null, false);
            BaseSingleton<Evrivik.CTTT.CityTransportTycoon.Scripts.Social.SocialPlatformManager>.Instance.Login();
        }

        private void OnFacebookLogoutPressed()
        {
            BaseSingleton<Evrivik.CTTT.CityTransportTycoon.Scripts.Social.SocialPlatformManager>.Instance.Logout();
        }

        /// <summary>
        /// The muted flag is written first, and both widgets are then driven from the flag
        /// AudioManager reports rather than from the argument. Example: the player switches sfx
        /// off, so enabled is false, IsSfxMuted becomes true, the indicator gets false, and
        /// sfxToggle.isOn is set to false. It is already false, so no second event fires.
        /// </summary>
        private void OnSfxToggle(bool enabled)
        {
            AudioManager.Instance.IsSfxMuted = !enabled;

            this.sfxGameObjectToggle.ToggleTab(!AudioManager.Instance.IsSfxMuted);

            this.sfxToggle.isOn = !AudioManager.Instance.IsSfxMuted;
        }

        /// <summary>
        /// Same flow as OnSfxToggle, applied to the music mute flag and the music widgets.
        /// </summary>
        private void OnMusicToggled(bool enabled)
        {
            AudioManager.Instance.IsMusicMuted = !enabled;

            this.musicGameObjectToggle.ToggleTab(!AudioManager.Instance.IsMusicMuted);

            this.musicToggle.isOn = !AudioManager.Instance.IsMusicMuted;
        }

        private void OnCloseButtonPressed()
        {
            this.CloseView();
        }

        /// <summary>
        /// The panel is closed before OpenDesignToolsView is dispatched.
        /// </summary>
        private void OnDesignToolsPressed()
        {
            this.OnCloseButtonPressed();
            EventRelay.Dispatch(CityStateEvent.OpenDesignToolsView);
        }

        private void OnPrivacyPolicyButtonPressed()
        {
            // Application.OpenURL receives whatever string the current language maps to
            // PRIVACY_POLICY_KEY.
            Application.OpenURL(Localization.Instance.GetLocalizedString(PRIVACY_POLICY_KEY));
        }

        private void OnTermsOfServiceButtonPressed()
        {
            Application.OpenURL(Localization.Instance.GetLocalizedString(TERMS_OF_SERVICE_KEY));
        }

        private void OnCreditsButtonPressed()
        {
        }

        /// <summary>
        /// Collects the PlayFab id and the current player level under the HelpshiftManager
        /// parameter names, then dispatches HelpshiftEvents.OpenWebApp through EventRelay.
        /// PlayerLevel.CurrentLevelData must be available when this is pressed.
        /// </summary>
        private void OnHelpButtonPressed()
        {
            Dictionary<string, System.Object> helpshiftCustomData = new Dictionary<string, System.Object>()
            {
                { HelpshiftManager.PlayerIdParameter, PlayfabManager.Instance.PlayFabId },
                { HelpshiftManager.PlayerLevelParameter, PlayerLevel.CurrentLevelData.currentLevel }
            };

            EventRelay.Dispatch(HelpshiftEvents.OpenWebApp);
        }

        /// <summary>
        /// Does the same as OnHelpButtonPressed: the same two entries and the same OpenWebApp
        /// dispatch.
        /// </summary>
        private void OnContactUsButtonPressed()
        {
            Dictionary<string, System.Object> helpshiftCustomData = new Dictionary<string, System.Object>()
            {
                { HelpshiftManager.PlayerIdParameter, PlayfabManager.Instance.PlayFabId },
                { HelpshiftManager.PlayerLevelParameter, PlayerLevel.CurrentLevelData.currentLevel }
            };

            EventRelay.Dispatch(HelpshiftEvents.OpenWebApp);
        }

        private void Initialize()
        {
            // The Facebook group choice follows the social manager's login state, not PlayFab's.
            // The two are checked separately here and in UpdatePlayerId.
            if (BaseSingleton<Evrivik.CTTT.CityTransportTycoon.Scripts.Social.SocialPlatformManager>.Instance.IsLoggedIn)
            {
                this.SetupFBLogoutButton();
            }
            else
            {
                this.SetupFBLoginButton();
            }

            // Passing the negation of each current muted flag leaves both flags unchanged and only
            // syncs the indicators and toggles to them.
            this.OnSfxToggle(!AudioManager.Instance.IsSfxMuted);
            this.OnMusicToggled(!AudioManager.Instance.IsMusicMuted);

            // The version text comes from the loaded build info. The database line uses the game
            // database version formatted without its build part.
            this.buildNumber.text = BuildInfo.LoadedData.DotSeparatedFullVersion;
            this.databaseVersion.text = GameDatabase.Instance.Version.ToStringWithoutBuild();

            this.UpdatePlayerId();
            this.UpdateEnvironmentText();

            // Restores the page in currentTab and moves the language highlight to the active
            // language each time the panel opens.
            this.OnTabSelected(this.currentTab);
            this.SetLanguageCheckmark();
        }
        /// <summary>
        /// Called from Initialize and also from PlayfabManager.LoginSuccess, so a login that
        /// finishes while the panel is open replaces the placeholder.
        /// </summary>
        private void UpdatePlayerId()
        {
            this.playfabID.text = PlayfabManager.Instance.IsLoggedIn ? PlayfabManager.Instance.PlayFabId : Localization.Instance.GetLocalizedString(UNKNOWN_PLAYER_STRING_ID);
        }

        private void UpdateEnvironmentText()
        {
            // The environment name comes from the PlayFab SDK's shared settings object.
            var sharedSettings = PlayFabSettings.GetSharedSettingsObject();
            this.environment.text = sharedSettings.CurrentEnvironment.EnvironmentName;
        }

        /// <summary>
        /// Derives one flag per page and applies it both to the page root and to its tab toggle.
        /// Example: tab is Versions, so only versionsMenu is activated and only versionsTabToggle
        /// is switched on; the other three roots and toggles are turned off.
        /// </summary>
        private void OnTabSelected(SelectedTab tab)
        {
            bool isGeneralSelected = (tab == SelectedTab.General);
            bool isOptionsSelected = (tab == SelectedTab.Options);
            bool isVersionSelected = (tab == SelectedTab.Versions);
            bool isLanguageSelected = (tab == SelectedTab.Languages);

            this.generalMenu.SetActive(isGeneralSelected);
            this.optionsMenu.SetActive(isOptionsSelected);
            this.versionsMenu.SetActive(isVersionSelected);
            this.languagesMenu.SetActive(isLanguageSelected);

            this.generalTabToggle.ToggleTab(isGeneralSelected);
            this.optionsTabToggle.ToggleTab(isOptionsSelected);
            this.versionsTabToggle.ToggleTab(isVersionSelected);
            this.languageTabToggle.ToggleTab(isLanguageSelected);
        }

        /// <summary>
        /// Maps the active Localization language to its toggle. English, and any language without a
        /// case here, falls to the default branch and highlights the English toggle.
        /// </summary>
        private void SetLanguageCheckmark()
        {
            switch (Localization.Instance.CurrentLanguage)
            {
                case Localization.Language.French:
                    this.SetBackgroundSelection(this.langToggleFrench);
                    break;
                case Localization.Language.Italian:
                    this.SetBackgroundSelection(this.langToggleItalian);
                    break;
                case Localization.Language.German:
                    this.SetBackgroundSelection(this.langToggleGerman);
                    break;
                case Localization.Language.Spanish:
                    this.SetBackgroundSelection(this.langToggleSpanish);
                    break;
                case Localization.Language.PortugueseBR:
                    this.SetBackgroundSelection(this.langTogglePortugueseBR);
                    break;
                case Localization.Language.Dutch:
                    this.SetBackgroundSelection(this.langToggleDutch);
                    break;
                case Localization.Language.Russian:
                    this.SetBackgroundSelection(this.langToggleRussian);
                    break;
                case Localization.Language.Swedish:
                    this.SetBackgroundSelection(this.langToggleSwedish);
                    break;
                case Localization.Language.English:
                default:
                    this.SetBackgroundSelection(this.langToggleEnglish);
                    break;
            }
        }

        /// <summary>
        /// The ChangeLanguage enumerator is started through CoroutineRunner rather than through
        /// this view's own StartCoroutine.
        /// </summary>
        private void ApplyLanguageChange(Localization.Language languageToApply)
        {
            CoroutineRunner.RunCoroutine(Localization.Instance.ChangeLanguage(languageToApply));
        }

        /// <summary>
        /// Passing false to SetParent keeps the local position, rotation and scale, so the
        /// highlight sits at the same offset on each toggle. uGUI draws children in sibling order,
        /// so SetAsFirstSibling puts the background behind the toggle's other children. The
        /// checkmark stays at the end of the child list, where SetParent places it, and is drawn on
        /// top.
        /// </summary>
        private void SetBackgroundSelection(Toggle selectedLangToggle)
        {
            this.selectionBackground.SetParent(selectedLangToggle.transform, false);
            this.selectionBackground.SetAsFirstSibling();

            this.selectionCheckmark.SetParent(selectedLangToggle.transform, false);
        }

        private void OnEnglishSelected(bool selected)
        {
            this.OnLanguageSelected(selected, Localization.Language.English, this.langToggleEnglish);
        }

        private void OnFrenchSelected(bool selected)
        {
            this.OnLanguageSelected(selected, Localization.Language.French, this.langToggleFrench);
        }

        private void OnItalianSelected(bool selected)
        {
            this.OnLanguageSelected(selected, Localization.Language.Italian, this.langToggleItalian);
        }

        private void OnGermanSelected(bool selected)
        {
            this.OnLanguageSelected(selected, Localization.Language.German, this.langToggleGerman);
        }

        private void OnSpanishSelected(bool selected)
        {
            this.OnLanguageSelected(selected, Localization.Language.Spanish, this.langToggleSpanish);
        }

        private void OnPortugueseBRSelected(bool selected)
        {
            this.OnLanguageSelected(selected, Localization.Language.PortugueseBR, this.langTogglePortugueseBR);
        }

        private void OnDutchSelected(bool selected)
        {
            this.OnLanguageSelected(selected, Localization.Language.Dutch, this.langToggleDutch);
        }

        private void OnRussianSelected(bool selected)
        {
            this.OnLanguageSelected(selected, Localization.Language.Russian, this.langToggleRussian);
        }

        private void OnSwedishSelected(bool selected)
        {
            this.OnLanguageSelected(selected, Localization.Language.Swedish, this.langToggleSwedish);
        }

        /// <summary>
        /// Calls with selected false, such as a toggle being switched off, are ignored. The
        /// highlight moves immediately. A language change starts only when the chosen language
        /// differs from the current one, so tapping French while French is active just repositions
        /// the highlight.
        /// </summary>
        private void OnLanguageSelected(bool selected, Localization.Language language, Toggle toggle)
        {
            if (selected)
            {
                this.SetBackgroundSelection(toggle);

                if (Localization.Instance.CurrentLanguage != language)
                {
                    this.ApplyLanguageChange(language);
                }
            }
        }
    }
}
