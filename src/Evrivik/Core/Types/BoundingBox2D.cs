/*
 * Clamps a 3D position to a rectangle in the XZ plane: the box's x bounds limit x, its y bounds
 * limit z, and y passes through unchanged.
 */
using UnityEngine;

namespace Evrivik.Core.Types
{
    public class BoundingBox2D
    {
        private readonly Vector2 min;
        private readonly Vector2 max;

        public BoundingBox2D(Vector2 min, Vector2 max)
        {
            this.min = min;
            this.max = max;
        }

        public Vector3 Clamp(Vector3 position)
        {
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), position.y, Mathf.Clamp(position.z, min.y, max.y));
        }
    }
}
