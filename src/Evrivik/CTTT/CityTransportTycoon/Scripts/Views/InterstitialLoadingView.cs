/*
 * Shows the build version, the player id and a loading progress bar. Awake writes the version
 * right away. If PlayFab is already logged in, it shows the id at once; otherwise it shows
 * "Connecting ..." and waits for the LoginSuccess event. The progress bar is driven from outside
 * through UpdateView.
 */
using UnityEngine;
using UnityEngine.UI;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
	public class InterstitialLoadingView : BaseView
	{        
        #region Parameters
        [SerializeField]
        private Text versionText;
        [SerializeField]
        private Text playerIdText;
        [SerializeField]
        private Image progressBar;
		#endregion

		#region Methods

		private void Awake()
        {
            versionText.text = string.Format("Version: {0}", BuildInfo.LoadedData.DotSeparatedFullVersion);
            if (!PlayfabManager.Instance.IsLoggedIn)
            {
                // Subscribe only while logged out. OnLoginSuccessful unsubscribes itself, and
                // OnDestroy unsubscribes again in case the view is destroyed before login ever
                // succeeds.
                PlayfabManager.Instance.LoginSuccess += OnLoginSuccessful;

                UpdatePlayerIdText("Connecting ...");
            }
            else
            {
                UpdatePlayerIdText(PlayfabManager.Instance.PlayFabId);
            }
        }

        void OnDestroy()
        {
            PlayfabManager.Instance.LoginSuccess -= OnLoginSuccessful;
        }

        void OnLoginSuccessful()
        {
        	UpdatePlayerIdText(PlayfabManager.Instance.PlayFabId);
        	// Unsubscribing here makes sure the id text is written only once per view, even if
        	// LoginSuccess fires again later.
        	PlayfabManager.Instance.LoginSuccess -= OnLoginSuccessful;
        }

        void UpdatePlayerIdText(string playerId)
        {	
            playerIdText.text = string.Format("PlayerId: {0}", playerId);
        }

		#endregion

		#region Public & virtual methods
		public override void UpdateView(object data)
        {
            // The data must be a boxed float. A boxed int or double makes this unboxing cast throw
            // InvalidCastException. A value of 0.5, for example, fills the bar halfway.
            float currentProgress = (float)data;
            progressBar.fillAmount = currentProgress;
		}

		#endregion
	}
}
