/*
 * Casts rays from a screen position, starting at the camera's near clip plane, to find a point on
 * a horizontal plane, the first collider hit, or every collider hit, and turns billboards to face
 * the camera. With no camera passed, the city camera is used, then the main camera.
 */
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using UnityEngine;

namespace Evrivik.Core.Utils
{
	public static class CameraUtils
	{
		public static Vector3 ScreenToGround(Vector2 screenPos, Camera cam = null, float height = 0f)
		{
			Ray ray = ScreenRay(screenPos, cam);
			Plane plane = new Plane(Vector3.up, new Vector3(0f, height, 0f));
			// A ray aimed away from the plane gives a negative distance, which is mirrored here. A
			// parallel ray gives zero, so the projection of the ray's origin is returned.
			if (!plane.Raycast(ray, out float distance))
			{
				return plane.ClosestPointOnPlane(ray.GetPoint(Mathf.Abs(distance)));
			}
			return ray.GetPoint(distance);
		}

		public static Collider RaycastFromInput(Vector2 screenPos, Camera cam = null)
		{
			return Physics.Raycast(ScreenRay(screenPos, cam), out RaycastHit hit) ? hit.collider : null;
		}

		public static Collider[] RaycastAllFromInput(Vector2 screenPos, Camera cam = null)
		{
			return Physics.RaycastAll(ScreenRay(screenPos, cam)).Select(hit => hit.collider).ToArray();
		}

		public static void RenderAsBillboard(GameObject target, Vector3 scale, Camera cam)
		{
			target.transform.rotation = cam.transform.rotation;
			// Scale grows linearly with camera distance, e.g. 0.01 at 50 units gives 0.5.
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
