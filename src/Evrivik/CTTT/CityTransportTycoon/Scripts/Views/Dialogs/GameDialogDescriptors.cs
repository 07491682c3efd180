/*
 * Builds the shared GameDialogData objects that the game passes to dialog views, and keeps them in
 * static fields. There are two setup passes. InitializeHardCodedDescriptors creates the
 * connection-error dialogs and falls back to built-in English text when a localized string comes
 * back null or empty. InitializeGameDialogDescriptors fills the remaining dialogs from
 * localization keys with no fallback. A field stays null until the method that sets it has run.
 * Calling a method again replaces the objects in its fields.
 */
using Evrivik.Core.ConnectionMonitor;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Social;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs
{
    public static class GameDialogDescriptors
    {
        #region Variables
        /// <summary>
        /// Only NoInternetConnectionDescriptor and FailedToConnectToBackend are set by
        /// InitializeHardCodedDescriptors. NotEnoughCoinsDescriptor, NotEnoughCreditDescriptor and
        /// the rest are set by InitializeGameDialogDescriptors.
        /// </summary>
        public static GameDialogData NoInternetConnectionDescriptor;
        public static GameDialogData LowEndDeviceDescriptor;
        public static GameDialogData DeleteBuildingConfirmationDescriptor;
        public static GameDialogData BreakTransportLineConfirmationDescriptor;
        public static GameDialogData NotEnoughCoinsDescriptor;
        public static GameDialogData NotEnoughCreditDescriptor;
        public static GameDialogData FeatureNotImplentedDescriptor;
        public static GameDialogData CardNotOwnedDialog;
        public static GameDialogData NoCardLeftDialog;
        public static GameDialogData FailedLoginToFacebook;
        public static GameDialogData FailedToConnectToBackend;
        public static GameDialogData FailedToPurchase;
        public static GameDialogData PlayFabError;
        public static GameDialogData FacebookLoginDialog;
        #endregion
        #region Methods
        /// <summary>
        /// Hard code the basic dialog menus that are needed when the JSONs are not loaded yet
        /// </summary>
        public static void InitializeHardCodedDescriptors()
        {
            Localization local = BaseSingleton<Localization>.Instance;
            string NO_INTERNET_DESCRIPTION = local.GetLocalizedString("generic__error__no_internet_connection_description");
            string NO_INTERNET_TITLE = local.GetLocalizedString("generic__error__no_internet_connection_title");
            string RETRY_STRING = local.GetLocalizedString("generic__retry");

            // Each string that comes back null or empty is replaced by a literal, so these dialogs
            // always get non-empty text.
            if (string.IsNullOrEmpty(NO_INTERNET_DESCRIPTION))
                NO_INTERNET_DESCRIPTION = "An internet connection is not available. Please check your settings and try again.";

            if (string.IsNullOrEmpty(NO_INTERNET_TITLE))
                NO_INTERNET_TITLE = "No Internet Connection.";

            if (string.IsNullOrEmpty(RETRY_STRING))
                RETRY_STRING = "Retry";

            NoInternetConnectionDescriptor = new GameDialogData(NO_INTERNET_DESCRIPTION);
            NoInternetConnectionDescriptor.title = NO_INTERNET_TITLE;
            NoInternetConnectionDescriptor.acceptButtonString = RETRY_STRING;
            // Retry only dispatches a reconnect request with null data. The dialog itself does
            // nothing else.
            NoInternetConnectionDescriptor.acceptButtonCallback = delegate(object data) { EventRelay.Dispatch(ConnectionEvent.RequestReconnect, null); };
            // With no close button and no dismissal on accept, the dialog stays on screen after
            // Retry, and closing it is left to other code.
            NoInternetConnectionDescriptor.closeButtonEnabled = false;
            NoInternetConnectionDescriptor.shouldDismissOnAcceptClicked = false;
            // This is the only descriptor here that sets viewId explicitly.
            NoInternetConnectionDescriptor.viewId = Constants.View.GameDialog;

            // Reuses the generic__retry key already read above, but has its own fallback check.
            string NO_CONNECTION_DESCRIPTION = local.GetLocalizedString("error__no_playfab_connection_description");
            string NO_CONNECTION_TITLE = local.GetLocalizedString("error__no_playfab_connection_title");
            string NO_CONNECTION_ACCEPT_BUTTON = local.GetLocalizedString("generic__retry");
            if (string.IsNullOrEmpty(NO_CONNECTION_DESCRIPTION))
                NO_CONNECTION_DESCRIPTION = "Could not connect to the game server!";
            if (string.IsNullOrEmpty(NO_CONNECTION_TITLE))
                NO_CONNECTION_TITLE = "Erreur";
            if (string.IsNullOrEmpty(NO_CONNECTION_ACCEPT_BUTTON))
                NO_CONNECTION_ACCEPT_BUTTON = "Retry";
            // The empty accept callback means Retry only performs whatever the dialog view does by
            // default.
            FailedToConnectToBackend = new GameDialogData(NO_CONNECTION_DESCRIPTION)
            {
                title = NO_CONNECTION_TITLE,
                acceptButtonString = NO_CONNECTION_ACCEPT_BUTTON,
                acceptButtonCallback = delegate(object data) { }
            };
        }

        /// <summary>
        /// Requires Localization to be loaded. Any key that returns null or empty passes through
        /// unchanged, because this method has no fallbacks.
        /// </summary>
        public static void InitializeGameDialogDescriptors()
        {
            Localization local = BaseSingleton<Localization>.Instance;
            LowEndDeviceDescriptor = new GameDialogData(local.GetLocalizedString("popup__low_end_device__message"));
            LowEndDeviceDescriptor.title = local.GetLocalizedString("popup__low_end_device__title");
            LowEndDeviceDescriptor.acceptButtonString = local.GetLocalizedString("generic__ok");
            // Without a close button, the accept button is the only exit shown.
            LowEndDeviceDescriptor.closeButtonEnabled = false;

            DeleteBuildingConfirmationDescriptor = new GameDialogData(local.GetLocalizedString("infrastructure__warning__delete_RCIT"));
            DeleteBuildingConfirmationDescriptor.title = local.GetLocalizedString("infrastructure__warning__delete_RCIT_title");
            DeleteBuildingConfirmationDescriptor.acceptButtonString = local.GetLocalizedString("generic__yes");

            BreakTransportLineConfirmationDescriptor = new GameDialogData(local.GetLocalizedString("transport_line__warning__breaking_line"));
            BreakTransportLineConfirmationDescriptor.title = local.GetLocalizedString("transport_line__warning__breaking_line_title");
            BreakTransportLineConfirmationDescriptor.acceptButtonString = local.GetLocalizedString("generic__yes");

            NotEnoughCoinsDescriptor = new GameDialogData(local.GetLocalizedString("generic__error__not_enough_coin"));
            // The coin and credit dialogs share one title key and differ only in their message
            // key.
            NotEnoughCoinsDescriptor.title = local.GetLocalizedString("generic__error__not_enough_currency_title");
            NotEnoughCoinsDescriptor.acceptButtonString = local.GetLocalizedString("generic__ok");

            NotEnoughCreditDescriptor = new GameDialogData(local.GetLocalizedString("generic__error__not_enough_credit"));
            NotEnoughCreditDescriptor.title = local.GetLocalizedString("generic__error__not_enough_currency_title");
            NotEnoughCreditDescriptor.acceptButtonString = local.GetLocalizedString("generic__ok");

            CardNotOwnedDialog = new GameDialogData(local.GetLocalizedString("card__build__error__card_unlocked_not_owned_description"));
            CardNotOwnedDialog.title = local.GetLocalizedString("card__build__error__card_unlocked_not_owned_title");
            CardNotOwnedDialog.acceptButtonString = local.GetLocalizedString("generic__yes");

            NoCardLeftDialog = new GameDialogData(local.GetLocalizedString("card__build__error__card_placing_limitation"));
            // Reuses the card-not-owned title key, so both card dialogs show the same title.
            NoCardLeftDialog.title = local.GetLocalizedString("card__build__error__card_unlocked_not_owned_title");
            NoCardLeftDialog.acceptButtonString = local.GetLocalizedString("generic__yes");

            // The text here is literal, not localized; only the OK button text comes from
            // localization.
            FeatureNotImplentedDescriptor = new GameDialogData("Feature not implemented!");
            FeatureNotImplentedDescriptor.title = "Warning!";
            FeatureNotImplentedDescriptor.acceptButtonString = local.GetLocalizedString("generic__ok");
            FeatureNotImplentedDescriptor.closeButtonEnabled = false;

            FailedLoginToFacebook = new GameDialogData("Failed to login to Facebook");
            FailedLoginToFacebook.title = "Login Error";
            FailedLoginToFacebook.acceptButtonString = "Login as PlayfabUser";
            // Accepting switches to the guest account, and no close button is offered.
            FailedLoginToFacebook.acceptButtonCallback = delegate(object data) { BaseSingleton<SocialPlatformManager>.Instance.UseGuestAccount(); };
            FailedLoginToFacebook.closeButtonEnabled = false;

            FacebookLoginDialog = new GameDialogData(local.GetLocalizedString("options__facebook_login"));
            FacebookLoginDialog.title = local.GetLocalizedString("options__facebook_login");
            // The key is "Login" as written, unlike the other keys, which use double-underscore
            // names.
            FacebookLoginDialog.acceptButtonString = local.GetLocalizedString("Login");
            FacebookLoginDialog.acceptButtonCallback = delegate(object data) { BaseSingleton<SocialPlatformManager>.Instance.Login(); };
            // Both outcomes are handled: accepting starts a login, and closing falls back to the
            // guest account.
            FacebookLoginDialog.closeButtonCallback = delegate(object data) { BaseSingleton<SocialPlatformManager>.Instance.UseGuestAccount(); };

            FailedToPurchase = new GameDialogData(local.GetLocalizedString("purchase__error"));
            FailedToPurchase.title = local.GetLocalizedString("purchase__error_title");
            FailedToPurchase.acceptButtonString = local.GetLocalizedString("generic__ok");
            FailedToPurchase.closeButtonEnabled = false;

            // Retry has an empty callback, so only the dialog view's default handling runs.
            PlayFabError = new GameDialogData(local.GetLocalizedString("error__playfab_error_description"))
            {
                title = local.GetLocalizedString("error__playfab_error_title"),
                acceptButtonString = local.GetLocalizedString("generic__retry"),
                acceptButtonCallback = delegate(object data) { }
            };
        }
        #endregion
    }
}
