using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using UnityEngine;

namespace Evrivik.Core.Utils
{
    /// <summary>
    /// Screen-to-world helpers for the city camera.
    /// </summary>
    public static class CameraUtils
    {
        /// <summary>
        /// The point of the horizontal plane at <paramref name="height"/> under a screen point.
        /// </summary>
        public static Vector3 ScreenToGround(Vector2 screenPos, Camera cam = null, float height = 0f)
        {
            Ray ray = ScreenRay(screenPos, cam);
            new Plane(Vector3.up, new Vector3(0f, height, 0f)).Raycast(ray, out float distance);
            return ray.GetPoint(distance);
        }

        /// <summary>
        /// The first collider under a screen point, or null.
        /// </summary>
        public static Collider RaycastFromInput(Vector2 screenPos, Camera cam = null)
        {
            return Physics.Raycast(ScreenRay(screenPos, cam), out RaycastHit hit) ? hit.collider : null;
        }

        /// <summary>
        /// Every collider under a screen point.
        /// </summary>
        public static Collider[] RaycastAllFromInput(Vector2 screenPos, Camera cam = null)
        {
            return Physics.RaycastAll(ScreenRay(screenPos, cam)).Select(hit => hit.collider).ToArray();
        }

        /// <summary>
        /// Turns an object to face the camera, scaled with its distance so it keeps its size on screen.
        /// </summary>
        public static void RenderAsBillboard(GameObject target, Vector3 scale, Camera cam)
        {
            target.transform.rotation = cam.transform.rotation;
            target.transform.localScale = scale * Vector3.Distance(target.transform.position, cam.transform.position);
        }

        private static Ray ScreenRay(Vector2 screenPos, Camera cam)
        {
            if (cam == null)
            {
                cam = CityManager.CityCamera;
            }
            if (cam == null)
            {
                cam = Camera.main;
            }
            return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, cam.nearClipPlane));
        }
    }
}
