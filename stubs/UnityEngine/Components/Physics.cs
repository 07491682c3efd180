// Stand-in for UnityEngine physics queries: colliders and ray casts computed against the colliders of active objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Collide = 2
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!Intersect(ray, out float distance, out Vector3 normal) || distance > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = this };
            return true;
        }

        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            // A plain Collider reports the reversed ray direction as its normal and is hit as a
            // zero-size box at its position. Unity gives the surface normal of the collider's real
            // shape.
            normal = -ray.direction;
            return bounds.IntersectRay(ray, out distance);
        }

        internal static bool IntersectLocalBox(Transform transform, Vector3 center, Vector3 size, Ray ray, out float distance, out Vector3 normal)
        {
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 localOrigin = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 localDirection = toLocal.MultiplyVector(ray.direction);
            Bounds box = new Bounds(center, size);
            normal = Vector3.zero;
            distance = 0f;
            if (!box.IntersectRay(new Ray(localOrigin, localDirection), out float localDistance))
            {
                return false;
            }
            Vector3 localPoint = localOrigin + localDirection.normalized * localDistance;
            Vector3 offset = localPoint - center;
            Vector3 extents = size * 0.5f;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float closeness = extents[i] > 0f ? Math.Abs(offset[i]) / extents[i] : 1f;
                if (closeness > best)
                {
                    best = closeness;
                    axis = i;
                }
            }
            Vector3 localNormal = Vector3.zero;
            localNormal[axis] = Math.Sign(offset[axis]);
            Matrix4x4 toWorld = transform.localToWorldMatrix;
            distance = Vector3.Distance(ray.origin, toWorld.MultiplyPoint3x4(localPoint));
            normal = toLocal.transpose.MultiplyVector(localNormal).normalized;
            return true;
        }

        internal static Bounds WorldBounds(Transform transform, Vector3 center, Vector3 size)
        {
            Matrix4x4 toWorld = transform.localToWorldMatrix;
            Vector3 extents = size * 0.5f;
            Bounds result = new Bounds(toWorld.MultiplyPoint3x4(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -extents.x : extents.x, (i & 2) == 0 ? -extents.y : extents.y, (i & 4) == 0 ? -extents.z : extents.z);
                result.Encapsulate(toWorld.MultiplyPoint3x4(corner));
            }
            return result;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds { get { return WorldBounds(transform, center, size); } }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            return IntersectLocalBox(transform, center, size, ray, out distance, out normal);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits.OrderBy(h => h.distance).First() : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            bool hitTriggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy || (collider.isTrigger && !hitTriggers) || ((1 << collider.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                if (collider.Raycast(ray, out RaycastHit hit, maxDistance))
                {
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }
    }
}
