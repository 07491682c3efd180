/*
 * A button that starts a Facebook login through SocialPlatformManager, and that hides its own
 * GameObject in Awake when the player is already logged in.
 */
using Evrivik.Core.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Social.CityFacebook
{
    [RequireComponent(typeof(Button))]
    public class FacebookLoginTutorialButton : MonoBehaviour
    {
        private Button facebookButton;

        public void Awake()
        {
            facebookButton = GetComponent<Button>();
            if (BaseSingleton<SocialPlatformManager>.Instance.IsLoggedIn)
            {
                facebookButton.gameObject.SetActive(false);
                return;
            }
            // The click listener is added only when the button stays visible.
            facebookButton.onClick.AddListener(OnClick);
        }

        private void OnDestroy()
        {
            // The listener is removed only while the button still exists and is active and
            // enabled.
            if (facebookButton != null && facebookButton.isActiveAndEnabled)
            {
                facebookButton.onClick.RemoveListener(OnClick);
            }
        }

        private void OnClick()
        {
            BaseSingleton<SocialPlatformManager>.Instance.Login();
        }
    }
}
