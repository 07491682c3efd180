/*
 * A single tutorial speech bubble. It fills its body text, optional title and optional button
 * label from localization ids, and shows or hides itself by toggling its GameObject. Show
 * refreshes the text before activating, so the bubble never appears with text from an earlier
 * step.
 */
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class TutorialBubble : MonoBehaviour
    {
        [SerializeField]
        private Text textField = null;
        [SerializeField]
        private Text titleField = null;
        [SerializeField]
        private Text buttonTextField = null;

        public void Show(string stringLocId, string titleLocId = "", string buttonLocId = "")
        {
            UpdateText(stringLocId, titleLocId, buttonLocId);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            // Only the body text is cleared. The title and button label keep their last values
            // until the next UpdateText.
            textField.text = string.Empty;
        }

        public void UpdateText(string stringLocId, string titleLocId = "", string buttonLocId = "")
        {
            var localizedString = BaseSingleton<Localization>.Instance.GetLocalizedString(stringLocId);
            textField.text = localizedString;

            // The title and button fields may be left unassigned in the prefab. When they are
            // assigned, their ids (which default to an empty string) are still looked up.
            if (titleField != null)
            {
                localizedString = BaseSingleton<Localization>.Instance.GetLocalizedString(titleLocId);
                titleField.text = localizedString;
            }

            if (buttonTextField != null)
            {
                localizedString = BaseSingleton<Localization>.Instance.GetLocalizedString(buttonLocId);
                buttonTextField.text = localizedString;
            }
        }
    }
}
