using UnityEngine;

namespace Evrivik.Core.ScreenMetrics
{
    /// <summary>
    /// Facts about the device's screen.
    /// </summary>
    public static class ScreenMetrics
    {
        private const float MAX_TABLET_ASPECT_RATIO = 1.7f;

        /// <summary>
        /// True on tablet-shaped screens (4:3, 16:10), false on phone-shaped ones (16:9 and longer).
        /// </summary>
        public static bool IsTablet
        {
            get
            {
                float longSide = Mathf.Max(Screen.width, Screen.height);
                float shortSide = Mathf.Max(1, Mathf.Min(Screen.width, Screen.height));
                return longSide / shortSide < MAX_TABLET_ASPECT_RATIO;
            }
        }
    }
}
