/*
 * Adds a Reset extension that returns a transform to zero local position, identity rotation and
 * unit scale, all relative to its parent.
 */
using UnityEngine;

namespace Evrivik
{
    public static class TransformExtensions
    {
        public static void Reset(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
    }
}
