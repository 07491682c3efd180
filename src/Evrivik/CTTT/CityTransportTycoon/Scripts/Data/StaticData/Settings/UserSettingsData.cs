/*
 * Extends the base settings with two social login flags, stored through PlayerPrefsX under fixed
 * keys.
 */
using UnityEngine.Purchasing;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using System;
using TinyJSON;
using Evrivik.Core.Data;
using Evrivik.Core.Utils;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings
{
    [Serializable]
    public class UserSettingsData : BaseSettingsData
    {
        /// <summary>
        /// Both flags are only read from and written to PlayerPrefsX in this class; nothing here
        /// exposes them.
        /// </summary>
        private bool facebookAuthenticated;
        private bool gamingNetworkAuthenticatedLastSession;

        #region Keys

        private const string BOOL_SOCIAL_FACEBOOK_AUTHENTICATED_KEY = "FacebookAuthenticated";
        private const string BOOL_SOCIAL_GAMINGNETWORK_AUTHENTICATED_LAST_SESSION_KEY = "GamingNetworksAuthenticatedLastSession";

        #endregion

        #region Defaults

        private const bool SHADOW_SETTING_DEFAULT_VALUE = true;
        private const bool SOCIAL_CONNECTION_DEFAULT_VALUE = false;

        #endregion

        #region Save/Load

        /// <summary>
        /// Runs the base save first, then stores the two flags, so the base class keys are written
        /// before these.
        /// </summary>
        public override void SaveSettings()
        {
            base.SaveSettings();
            PlayerPrefsX.SetBool(BOOL_SOCIAL_FACEBOOK_AUTHENTICATED_KEY, facebookAuthenticated);
            PlayerPrefsX.SetBool(BOOL_SOCIAL_GAMINGNETWORK_AUTHENTICATED_LAST_SESSION_KEY, gamingNetworkAuthenticatedLastSession);
        }

        /// <summary>
        /// Base values load first. A key that was never saved yields
        /// SOCIAL_CONNECTION_DEFAULT_VALUE, which is false.
        /// </summary>
        public override void LoadSettings()
        {
            base.LoadSettings();
            facebookAuthenticated = PlayerPrefsX.GetBool(BOOL_SOCIAL_FACEBOOK_AUTHENTICATED_KEY, SOCIAL_CONNECTION_DEFAULT_VALUE);
            gamingNetworkAuthenticatedLastSession = PlayerPrefsX.GetBool(BOOL_SOCIAL_GAMINGNETWORK_AUTHENTICATED_LAST_SESSION_KEY, SOCIAL_CONNECTION_DEFAULT_VALUE);
        }

        #endregion
    }
}
