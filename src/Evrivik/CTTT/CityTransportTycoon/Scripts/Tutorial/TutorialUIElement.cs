/*
 * Highlights a UI element by opening a touch window over its RectTransform on the shared input
 * blocker, shifted by the element's offset and padded by its margins. Highlight and
 * RemoveHighlight return true only when the state actually changes, which TutorialManager relies
 * on to count active highlights.
 */
using Evrivik.Core.WindowedTouchBlocker;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    [RequireComponent(typeof(RectTransform))]
    public class TutorialUIElement : TutorialElement
    {
        private RectTransform rectTransform;

        public override bool Highlight()
        {
            if (!IsHighlighted)
            {
                rectTransform = GetComponent<RectTransform>();

                WindowedInputBlocker.Show();
                windowGuid = WindowedInputBlocker.AddTouchWindow(rectTransform, new Vector3(offset.x, offset.y, 0.0f), xMargin, yMargin);
                IsHighlighted = true;
                return true;
            }
            return false;
        }

        public override bool RemoveHighlight()
        {
            if (IsHighlighted)
            {
                WindowedInputBlocker.RemoveTouchWindow(windowGuid);
                IsHighlighted = false;
                return true;
            }
            return false;
        }
    }
}
