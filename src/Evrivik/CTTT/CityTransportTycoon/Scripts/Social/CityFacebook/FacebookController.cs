/*
 * Drives the Facebook sign-in flow and links the signed-in Facebook account to PlayFab. Control
 * starts at InitializeAndTryLogin, which initializes the SDK if needed. It then either prompts for
 * login or, when a session already exists, checks the token with a Graph call. Both routes meet in
 * OnLoginComplete and FinalizeLogin, which save flags and request the user's id and name.
 * OnUserDataLoaded then builds the active user, asks PlayFab whether that Facebook id is linked
 * once the city game is loaded, and requests the profile picture. Two PlayerPrefs flags persist
 * across runs: whether the first-connect screen should show, and whether a login has ever
 * succeeded.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Evrivik.Core.Events;
using Evrivik.Core.Social.Playfab;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using Copper.Module.ViewManagerSystem;
using TinyJSON;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Social.CityFacebook
{
    public class FacebookController
    {
        private const string EARLIER_LOGIN_KEY = "FacebookPreviousLogin";
        private const string SHOW_FIRST_CONNECT_SCREEN_KEY = "ShowFirstConnect";
        /// <summary>
        /// Only the public profile permission is requested by PromptLogin.
        /// </summary>
        private List<string> permissions = new List<string> { "public_profile" };

        public FacebookController()
        {
            // The defaults mean a fresh install shows the first-connect screen and counts as never
            // having logged in.
            FirstLogin = PlayerPrefsX.GetBool(SHOW_FIRST_CONNECT_SCREEN_KEY, true);
            AuthenticatedEarlier = PlayerPrefsX.GetBool(EARLIER_LOGIN_KEY, false);
        }

        public bool IsActiveConnection { get; private set; }

        public bool AuthenticatedEarlier { get; private set; }

        public bool IsAttemptingLogin { get; private set; }

        public event Action onLoginAttemptComplete;

        public bool IsLoggedIn => FB.IsLoggedIn;

        public FacebookUser ActiveUser { get; private set; }

        public AccessToken AccessToken => AccessToken.CurrentAccessToken;

        public bool FirstLogin { get; private set; }

        public void InitializeAndTryLogin()
        {
            // This flag stays true until OnLoginComplete clears it, whichever route the attempt
            // takes.
            IsAttemptingLogin = true;
            if (!FB.IsInitialized)
            {
                // FB.Init calls OnInitializeComplete when it finishes, so returning here keeps it
                // from running twice.
                FB.Init(OnInitializeComplete);
                return;
            }
            OnInitializeComplete();
        }

        public void OnInitializeComplete()
        {
            if (!FB.IsLoggedIn)
            {
                PromptLogin();
                return;
            }
            // An exception thrown while issuing the Graph request drops the session and starts a
            // fresh login prompt.
            try
            {
                FB.API("/me?fields=id", HttpMethod.GET, CheckAuthorizationTokenValidity);
            }
            catch
            {
                Logout();
                PromptLogin();
            }
        }

        /// <summary>
        /// Records the guest choice so the first-connect screen is not offered again, and saves it
        /// to disk at once.
        /// </summary>
        public void UsingGuestAccount()
        {
            FirstLogin = false;
            PlayerPrefsX.SetBool(SHOW_FIRST_CONNECT_SCREEN_KEY, FirstLogin);
            PlayerPrefs.Save();
        }

        public void Logout()
        {
            FB.LogOut();
            EventRelay.Dispatch(SocialPlatformEvents.FacebookDisconnected);
        }

        public void PromptLogin()
        {
            IsAttemptingLogin = true;
            FB.LogInWithReadPermissions(permissions, OnLoginComplete);
        }

        private void CheckAuthorizationTokenValidity(IGraphResult result)
        {
            // Because && binds tighter than ||, this reads as (a non-null result with an error) or
            // (no earlier login recorded). So even a working session is logged out and prompted
            // again on a device without the earlier-login flag. A null result with the flag set is
            // accepted.
            if (result != null && !string.IsNullOrEmpty(result.Error) || !AuthenticatedEarlier)
            {
                Logout();
                PromptLogin();
            }
            else
            {
                // With a null result, OnLoginComplete's error test cannot match, so this always
                // goes on to FinalizeLogin.
                OnLoginComplete(null);
            }
        }

        private void OnLoginComplete(ILoginResult result)
        {
            // Listeners run before the flag is cleared, so they still see IsAttemptingLogin as
            // true.
            onLoginAttemptComplete.SafeInvoke();
            IsAttemptingLogin = false;
            // The failure dialog needs both no session and an error message. A cancelled login
            // without an error reaches FinalizeLogin, which does nothing while logged out.
            if (!FB.IsLoggedIn && result != null && !string.IsNullOrEmpty(result.Error))
            {
                ViewManager.Instance.AddView(View.GameDialog, GameDialogDescriptors.FailedLoginToFacebook);
            }
            else
            {
                FinalizeLogin(result);
            }
        }

        private void FinalizeLogin(ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                IsActiveConnection = true;
                AuthenticatedEarlier = true;
                FirstLogin = false;
                PlayerPrefsX.SetBool(SHOW_FIRST_CONNECT_SCREEN_KEY, FirstLogin);
                PlayerPrefsX.SetBool(EARLIER_LOGIN_KEY, true);
                PlayerPrefs.Save();
                FB.API("me?fields=id,name", HttpMethod.GET, OnUserDataLoaded);
                // The connected event fires as soon as the user-data request is issued, so
                // listeners may still find ActiveUser unset.
                EventRelay.Dispatch(SocialPlatformEvents.FacebookConnected);
            }
        }

        private void OnUserDataLoaded(IGraphResult result)
        {
            // Failed or cancelled results leave ActiveUser at its previous value.
            if (result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {
                ActiveUser = new FacebookUser(result.RawResult);
                // If the game is not yet loaded and initialized, the PlayFab link check is skipped
                // for this login.
                if (CityManager.GameLoadedAndInitialized)
                {
                    Core.Singleton.BaseSingleton<PlayfabManager>.Instance.GetPlayfabIdsFromFacebookId(
                        new List<string> { ActiveUser.Id },
                        FacebookAccountIsLinked,
                        FacebookAccountIsNotLinked);
                }
                FB.API("/me/picture?type=square&height=120&width=120", HttpMethod.GET, ActiveUser.ReceiveProfilePic);
            }
        }

        private void FacebookAccountIsLinked(PlayFab.ClientModels.GetPlayFabIDsFromFacebookIDsResult result)
        {
            for (int num = 0; num < result.Data.Count; num++)
            {
                var facebookPlayFabIdPair = result.Data[num];
                // Each pair matching the active id is acted on: a null PlayFab id means no link
                // exists, so the current token is linked; an existing link resets the game.
                if (facebookPlayFabIdPair.FacebookId.Equals(ActiveUser.Id))
                {
                    if (facebookPlayFabIdPair.PlayFabId == null)
                    {
                        Core.Singleton.BaseSingleton<PlayfabManager>.Instance.LinkFacebookAcount(
                            AccessToken.TokenString,
                            true,
                            FacebookSuccesfullyLinked,
                            FacebookFailedToLink);
                    }
                    else
                    {
                        Core.GameManager.ResetGame();
                    }
                }
            }
        }

        /// <summary>
        /// A failed PlayFab lookup is treated the same as an unlinked account and triggers linking.
        /// </summary>
        private void FacebookAccountIsNotLinked(PlayFab.PlayFabError error)
        {
            Core.Singleton.BaseSingleton<PlayfabManager>.Instance.LinkFacebookAcount(
                AccessToken.TokenString,
                true,
                FacebookSuccesfullyLinked,
                FacebookFailedToLink);
        }

        /// <summary>
        /// Both linking callbacks are empty, so the outcome of linking is not acted on.
        /// </summary>
        private void FacebookSuccesfullyLinked(PlayFab.ClientModels.LinkFacebookAccountResult result) { }

        private void FacebookFailedToLink(PlayFab.PlayFabError error) { }
    }
}
