/*
 * Drives one promotion banner in the store carousel. Update rewrites the endsIn countdown text at
 * most once per second, and on the very first frame regardless of time. The countdown is one day
 * in seconds minus sixty times Time.time, formatted as hours and minutes with localized unit
 * suffixes.
 */
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule
{
    public class StoreBanner : MonoBehaviour
    {
        private const string RESOURCE_IMAGE_PATH = "Sprites/Store/";
        public const string HOUR_LOC_ID = "generic__hour";
        public const string MIN_LOC_ID = "generic__minute";
        public const string LEFT_LOC_ID = "mission__time_left";
        [SerializeField]
        private StoreCardButton cardView;
        [SerializeField]
        private Image background;
        [SerializeField]
        private RawImage backgroundEffect;
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text endsIn;
        [SerializeField]
        private Text badge;
        [SerializeField]
        private Image badgeImage;
        [SerializeField]
        private Image[] img;
        [SerializeField]
        private Image[] imgSec;
        /// <summary>
        /// Time.time at which the countdown may next be rewritten.
        /// </summary>
        private float nextTimerUpdate;
        /// <summary>
        /// Makes the first Update write the countdown without waiting for nextTimerUpdate.
        /// </summary>
        private bool firstUpdate = true;

        public void Initialize(StoreBannerData shopBannerData)
        {
            StoreCardData cardData = null;
        }

        public void Update()
        {
            if (firstUpdate || Time.time >= nextTimerUpdate)
            {
                // Unity's bool conversion on UnityEngine.Object skips the text when endsIn is
                // unassigned or destroyed, but the one-second schedule still advances.
                if (endsIn)
                {
                    double secondsInDay = 24f * 60 * 60 * 1;
                    double timeLeft = secondsInDay - (Time.time * 60); //diff between UI's creation time
                    // Example: at Time.time = 100, timeLeft = 86400 - 6000 = 80400 seconds, hours
                    // = floor(80400 / 3600) = 22 and minutes = floor(1340 % 60) = 20. This gives
                    // 22, the hour suffix, a space, 20 and the minute suffix.
                    int hours = Mathf.FloorToInt((float)timeLeft / 60 / 60);
                    string hourString = BaseSingleton<Localization>.Instance.GetLocalizedString(HOUR_LOC_ID);
                    int minutes = Mathf.FloorToInt((float)timeLeft / 60 % 60);
                    string minuteString = BaseSingleton<Localization>.Instance.GetLocalizedString(MIN_LOC_ID);
                    string timeString = string.Format("{0}{1} {2}{3}", hours, hourString, minutes, minuteString);

                    endsIn.text = timeString;
                }
                nextTimerUpdate = Time.time + 1;
            }
            // Cleared after every Update, so only the first call bypasses the timer.
            firstUpdate = false;
        }

        private void SetupImageList(StoreBannerData shopBannerData, int j)
        {
            Image imgItem = img[j];
            imgItem.enabled = false;
            Image imgItemSec = imgSec[j];
            imgItemSec.enabled = false;
            if (j < shopBannerData.entities.Length)
            {
                string imgName = shopBannerData.entities[j];
                if (imgName != null && imgName != string.Empty)
                {
                    imgItem.enabled = true;
                    Sprite sprite = Resources.Load<Sprite>(RESOURCE_IMAGE_PATH + imgName);
                    if (sprite)
                    {
                        imgItem.sprite = sprite;
                    }
                }
            }
        }
    }
}
