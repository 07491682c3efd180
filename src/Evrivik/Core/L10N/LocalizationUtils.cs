using UnityEngine.UI;

namespace Evrivik.Core.L10N
{
    /// <summary>
    /// Formatting of player-facing values.
    /// </summary>
    public static class LocalizationUtils
    {
        /// <summary>
        /// The price text, showing the currency icon only when something is to be paid (or when asked to for a free price).
        /// </summary>
        public static string GetPriceText(int price, Image currencyIcon, bool showWhenFree)
        {
            bool shown = price > 0 || showWhenFree;

            if (currencyIcon != null)
            {
                currencyIcon.enabled = shown;
            }

            return shown ? price.ToString("N0") : string.Empty;
        }
    }
}
