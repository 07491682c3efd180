/*
 * Highlights a world object by projecting its BoxCollider bounds through TutorialManager's world
 * camera into a touch window on the input blocker. The GameObject needs a BoxCollider, and the
 * camera must already be set. The return values report whether the highlight state changed, as
 * TutorialManager's highlight count expects.
 */
using Evrivik.Core.WindowedTouchBlocker;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class TutorialWorldElement : TutorialElement
    {
        private Bounds meshRendererBounds;

        public override bool Highlight()
        {
            if (!IsHighlighted)
            {
                WindowedInputBlocker.Show();
                windowGuid = WindowedInputBlocker.AddTouchWindow(GetComponent<BoxCollider>().bounds, TutorialManager.Instance.WorldCamera, new Vector3(offset.x, offset.y, 0.0f), xMargin, yMargin);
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
