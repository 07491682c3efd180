/*
 * While shown, blocks screen input everywhere except inside registered windows. A window is a
 * screen rectangle built from a UI RectTransform or from a camera's projection of world bounds.
 * Each rectangle is shifted by an offset and widened by margins, and gets a Guid that is later
 * used to remove it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evrivik.Core.WindowedTouchBlocker
{
    public static class WindowedInputBlocker
    {
        private static readonly Dictionary<Guid, Rect> windows = new Dictionary<Guid, Rect>();
        private static bool isShown;

        public static void Show()
        {
            isShown = true;
        }

        public static void Hide()
        {
            isShown = false;
        }

        public static Guid AddTouchWindow(RectTransform rectTransform, Vector3 offset, float xMargin, float yMargin)
        {
            Rect rect = rectTransform.rect;
            Vector3 position = rectTransform.position;
            Vector3 scale = rectTransform.lossyScale;
            // Corners are the world position plus the local rect scaled by lossyScale. For
            // example, position x 500, rect x from -50 to 50 and scale 2 give x from 400 to 600.
            Vector2 min = new Vector2(position.x + rect.xMin * scale.x, position.y + rect.yMin * scale.y);
            Vector2 max = new Vector2(position.x + rect.xMax * scale.x, position.y + rect.yMax * scale.y);
            return AddWindow(min, max, offset, xMargin, yMargin);
        }

        public static Guid AddTouchWindow(Bounds bounds, Camera camera, Vector3 offset, float xMargin, float yMargin)
        {
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            // Bits 0, 1 and 2 of i pick min or max on x, y and z, which covers all eight corners;
            // the window is the screen-space box around their projections.
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    (i & 1) == 0 ? bounds.min.x : bounds.max.x,
                    (i & 2) == 0 ? bounds.min.y : bounds.max.y,
                    (i & 4) == 0 ? bounds.min.z : bounds.max.z);
                Vector3 screen = camera.WorldToScreenPoint(corner);
                min = Vector2.Min(min, screen);
                max = Vector2.Max(max, screen);
            }
            return AddWindow(min, max, offset, xMargin, yMargin);
        }

        public static void RemoveTouchWindow(Guid windowId)
        {
            windows.Remove(windowId);
        }

        internal static bool Blocks(Vector2 screenPosition)
        {
            // Hidden means nothing is blocked; when shown, a point is blocked unless some window
            // contains it.
            return isShown && !windows.Values.Any(window => window.Contains(screenPosition));
        }

        private static Guid AddWindow(Vector2 min, Vector2 max, Vector3 offset, float xMargin, float yMargin)
        {
            Guid windowId = Guid.NewGuid();
            // For example, min x 400, offset x 10 and xMargin 5 give xMin 405; the offset's z is
            // ignored.
            windows[windowId] = Rect.MinMaxRect(min.x + offset.x - xMargin, min.y + offset.y - yMargin,
                max.x + offset.x + xMargin, max.y + offset.y + yMargin);
            return windowId;
        }
    }
}
