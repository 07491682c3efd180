/*
 * Sets the description text before activating the tooltip, so it never shows stale text; Hide only
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class BaseTooltip : MonoBehaviour
    {
        [SerializeField]
        private Text descriptionText;

        public void Show(string description)
        {
            descriptionText.text = description;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
