/*
 * Holds the three control points of a quadratic Bézier curve and evaluates its position and
 * tangent at parameter t, with tangents kept from having zero length.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Curve
{
    public struct ControlPoints : System.IEquatable<ControlPoints>
    {
        private const float MINIMAL_TANGENT_LENGTH = .0001f;
        private const float MINIMAL_TANGENT_LENGTH_SQ = MINIMAL_TANGENT_LENGTH * MINIMAL_TANGENT_LENGTH;
        private static readonly Vector2 DEFAULT_TANGENT = new Vector2(MINIMAL_TANGENT_LENGTH, 0f);

        public Vector2 p0, p1, p2;

        public ControlPoints(Vector2 whereTheLineIsSrc, Vector2 whereTheCurveShouldStartPull, Vector2 whereTheLineIsDest)
        {
            this.p0 = whereTheLineIsSrc;
            this.p1 = whereTheCurveShouldStartPull;
            this.p2 = whereTheLineIsDest;
        }

        /// <summary>
        /// Computes (1-t)²p0 + 2(1-t)t p1 + t²p2; for example, t = 0.5 weighs the points 0.25, 0.5
        /// and 0.25.
        /// </summary>
        public Vector2 Position(float t)
        {
            float mt = 1 - t;
            return mt * mt * p0 + 2 * mt * t * p1 + t * t * p2;
        }

        /// <summary>
        /// Derivative of Position: 2(1-t)(p1-p0) + 2t(p2-p1).
        /// </summary>
        public Vector2 Tangent(float t)
        {
            Vector2 t0 = p1 - p0;
            Vector2 t1 = p2 - p1;

            Vector2 tangent = 2f * (1f - t) * t0 + 2f * t * t1;

            if (tangent.sqrMagnitude > MINIMAL_TANGENT_LENGTH_SQ)
            {
                return tangent;
            }

            // If the derivative vanishes, for example when p0 equals p1 at t = 0, the chord
            // direction p2 - p0 is used at the minimal length; if all points coincide,
            // DEFAULT_TANGENT (+x) is used.
            Vector2 normalTangent = (t0 + t1).normalized;

            return (normalTangent.sqrMagnitude > MINIMAL_TANGENT_LENGTH_SQ) ? MINIMAL_TANGENT_LENGTH * normalTangent : DEFAULT_TANGENT;
        }

        /// <summary>
        /// Points count as equal when each squared distance is approximately zero according to
        /// Mathf.Approximately.
        /// </summary>
        public bool Equals(ControlPoints other)
        {
            return Mathf.Approximately((p0 - other.p0).sqrMagnitude, 0f) && 
                   Mathf.Approximately((p1 - other.p1).sqrMagnitude, 0f) && 
                   Mathf.Approximately((p2 - other.p2).sqrMagnitude, 0f);
        }
    }
}
