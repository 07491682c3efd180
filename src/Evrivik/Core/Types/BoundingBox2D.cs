using UnityEngine;

namespace Evrivik.Core.Types
{
    /// <summary>
    /// An axis-aligned rectangle on the ground plane (x, z) that positions can be clamped into.
    /// </summary>
    public class BoundingBox2D
    {
        private readonly Vector2 min;
        private readonly Vector2 max;

        public BoundingBox2D(Vector2 min, Vector2 max)
        {
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// The position moved inside the box on x and z; y is kept.
        /// </summary>
        public Vector3 Clamp(Vector3 position)
        {
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), position.y, Mathf.Clamp(position.z, min.y, max.y));
        }
    }
}
