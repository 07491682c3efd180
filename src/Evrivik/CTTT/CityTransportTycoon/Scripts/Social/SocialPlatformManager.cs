/*
 * Singleton front for Facebook login state that the rest of the game queries, backed by a
 * FacebookController created in Initialize. Only IsLoggedIn and AccessToken check for a missing
 * controller, so the other members need Initialize to have run and DestroySingleton not to have
 * followed. The controller's attempt-complete event is re-raised as OnLoginAttemptComplete.
 */
using System;
using Facebook.Unity;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Social.CityFacebook;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Social
{
    public class SocialPlatformManager : BaseSingleton<SocialPlatformManager>
    {
        private FacebookController fbController;

        public event Action OnLoginAttemptComplete;

        public bool ShouldShowFirstTimeLogin => fbController.FirstLogin;

        public bool IsLoggedIn => fbController != null && fbController.IsLoggedIn;

        public bool IsAttemptingLogin => fbController.IsAttemptingLogin;

        public AccessToken AccessToken
        {
            get
            {
                if (fbController != null && fbController.IsLoggedIn)
                {
                    return fbController.AccessToken;
                }
                return null;
            }
        }

        /// <summary>
        /// With an uninitialized SDK this takes the full init path. When initialized but logged out
        /// it prompts directly, and when already logged in it does nothing.
        /// </summary>
        public void Login()
        {
            if (!FB.IsInitialized)
            {
                fbController.InitializeAndTryLogin();
            }
            else if (!fbController.IsLoggedIn)
            {
                fbController.PromptLogin();
            }
        }

        public void Logout()
        {
            // The disconnected event is dispatched only when a session actually existed.
            if (FB.IsInitialized && IsLoggedIn)
            {
                fbController.Logout();
            }
        }

        public void UseGuestAccount()
        {
            fbController.UsingGuestAccount();
        }

        public Sprite GetPicture()
        {
            Sprite result = null;
            // Returns null when logged out or before the user's id and name have loaded.
            if (IsLoggedIn && fbController.ActiveUser != null)
            {
                result = fbController.ActiveUser.Sprite;
            }
            return result;
        }

        public override void Initialize()
        {
            base.Initialize();
            fbController = new FacebookController();
            // Subscribing before the automatic Login below ensures the first attempt's completion
            // is relayed.
            fbController.onLoginAttemptComplete += OnFacebookLoginAttemptComplete;
            // A previously successful login triggers a silent reconnect on startup.
            if (fbController.AuthenticatedEarlier)
            {
                Login();
            }
        }

        public override void DestroySingleton()
        {
            // Clearing the controller makes IsLoggedIn false and AccessToken null; the event
            // subscription is left in place.
            fbController = null;
            base.DestroySingleton();
        }

        private void OnFacebookLoginAttemptComplete()
        {
            OnLoginAttemptComplete.SafeInvoke();
        }
    }
}
