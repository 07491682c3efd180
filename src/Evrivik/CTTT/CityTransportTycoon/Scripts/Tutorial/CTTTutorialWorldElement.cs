/*
 * Highlights a world object for the tutorial by opening a touch window over its BoxCollider
 * bounds, projected through the tutorial world camera. While the highlight lasts, it pins the city
 * camera to where it was when the highlight began. Unlike the base world element, it also
 * deselects the city's complementary sectors when the highlight starts.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.Core.Singleton;
using Evrivik.Core.WindowedTouchBlocker;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class CTTTutorialWorldElement : TutorialWorldElement
    {
        private Bounds meshRendererBounds;
        private GameObject cameraGameObject;
        private Vector3 cameraPosition = Vector3.zero;

        private void Awake()
        {
            // Cached once in Awake, so CityManager.CityCamera must already exist at that point.
            cameraGameObject = CityManager.CityCamera.gameObject;
        }

        public override bool Highlight()
        {
            if (!IsHighlighted)
            {
                WindowedInputBlocker.Show();
                BaseSingleton<City.City>.Instance.SectorManager.DeselectComplementarySectors();
                // The window is placed from the camera's view at this moment. Recording the
                // position lets Update put the camera back, so panning cannot shift the object
                // away from the window.
                cameraPosition = cameraGameObject.transform.position;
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

        private void Update()
        {
            if (IsHighlighted)
            {
                // Any camera movement during the highlight is undone in the same frame it is
                // detected.
                if (cameraGameObject.transform.position != cameraPosition)
                {
                    cameraGameObject.transform.position = cameraPosition;
                }
            }
        }
    }
}
