/*
 * Classifies the current screen as tablet-shaped when its aspect ratio is under 1.7.
 */
using UnityEngine;

namespace Evrivik.Core.ScreenMetrics
{
    public static class ScreenMetrics
    {
        private const float MAX_TABLET_ASPECT_RATIO = 1.7f;

        public static bool IsTablet
        {
            get
            {
                float longSide = Mathf.Max(Screen.width, Screen.height);
                // Kept at 1 or more so that a zero-size screen cannot divide by zero.
                float shortSide = Mathf.Max(1, Mathf.Min(Screen.width, Screen.height));
                // For example, 2048x1536 gives 1.33 and counts as a tablet, while 1920x1080 gives
                // 1.78 and does not.
                return longSide / shortSide < MAX_TABLET_ASPECT_RATIO;
            }
        }
    }
}
