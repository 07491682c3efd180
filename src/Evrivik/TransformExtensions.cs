using UnityEngine;

namespace Evrivik
{
    /// <summary>
    /// Helpers on engine transforms.
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// Puts the transform back to its parent's origin: no offset, no rotation, unit scale.
        /// </summary>
        public static void Reset(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
    }
}
