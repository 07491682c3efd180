/*
 * Controls one resource icon: it tints all of its background images with one colour and switches
 * on its groups of produce and consume markers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public class TransportLineResourceIcon : MonoBehaviour
    {
        [SerializeField] private Image[] IconBackgrounds;
        [SerializeField] private GameObject[] ProduceIconGroup;
        [SerializeField] private GameObject[] ConsumeIconGroup;

        public void SetBGColor(Color c)
        {
            foreach (Image icon in IconBackgrounds)
            {
                icon.color = c;
            }
        }

        public void ShowProduceIcon()
        {
            foreach (GameObject icon in ProduceIconGroup)
            {
                icon.SetActive(true);
            }
        }

        public void ShowConsumeIcon()
        {
            foreach (GameObject icon in ConsumeIconGroup)
            {
                icon.SetActive(true);
            }
        }

        /// <summary>
        /// Hides both marker groups so that a later ShowProduceIcon or ShowConsumeIcon call starts
        /// from a blank icon.
        /// </summary>
        public void HideProvideConsumeIcons()
        {
            foreach (GameObject icon in ProduceIconGroup)
            {
                icon.SetActive(false);
            }

            foreach (GameObject icon in ConsumeIconGroup)
            {
                icon.SetActive(false);
            }
        }
    }
}
