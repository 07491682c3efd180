/*
 * Turns a quadratic Bézier into a list of points by recursive halving. A segment is emitted as its
 * start point once it is flat enough, too deep or collapsed; otherwise it is split at t = 0.5 and
 * both halves are sampled, left first. Samples therefore come in increasing t, and the curve's end
 * point is appended last with t = 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Curve
{
    public struct Sample2d
    {
        public Vector2 position;
        public float t;

        public Sample2d(Vector2 position, float t)
        {
            this.position = position;
            this.t = t;
        }
    }

    public static class Sampler
    {
        private const float MIN_AREA_ERROR = 4f;
        private const int MAX_SUBDIVISION_DEPTH = 64;
        private const float MINIMAL_SUBDIVISION_LENGTH = .0001f;
        private const float MINIMAL_SUBDIVISION_LENGTH_SQ = MINIMAL_SUBDIVISION_LENGTH * MINIMAL_SUBDIVISION_LENGTH;
        /// <summary>
        /// cos²(12°) ≈ 0.957, meaning a segment's tangents may turn at most 12° for it to count as
        /// straight.
        /// </summary>
        private static readonly float MAX_ANGLE_THRESHOLD = AngleErrorThreshold(12f);

        // Fine grain control for the amount of subdivisions
        public static float AngleErrorThreshold(float allowedAngleDeg)
        {
            float maxAngleThreshold = Mathf.Cos(Mathf.Deg2Rad * allowedAngleDeg);
            return maxAngleThreshold * maxAngleThreshold;
        }

        public static void Sample(ControlPoints controlPoints, List<Sample2d> samples)
        {
            // Each leaf emits only its start point, so the end point is added here.
            Sample(controlPoints, 0, 1f, samples, MAX_ANGLE_THRESHOLD, MIN_AREA_ERROR, 0);
            samples.Add(new Sample2d(controlPoints.p2, 1));
        }

        private static void Sample(ControlPoints controlPoints, float t0, float t1, List<Sample2d> samples, float maxAngleError, float maxAreaError, int depth)
        {
            if(!CanSubdivide(controlPoints, depth) || IsStraightLine(controlPoints, maxAngleError, maxAreaError))
            {
                samples.Add(new Sample2d(controlPoints.p0, t0));
                return;
            }

            Split(controlPoints, 0.5f, out ControlPoints leftBranch, out ControlPoints rightBranch);
            // d is the parameter on the whole curve where the two halves meet; for example,
            // splitting [0, 0.5] gives 0.25.
            float d = 0.5f * (t0 + t1);

            Sample(leftBranch, t0, d, samples, maxAngleError, maxAreaError, depth + 1);
            Sample(rightBranch, d, t1, samples, maxAngleError, maxAreaError, depth + 1);
        }

        /// <summary>
        /// De Casteljau split; for p0 (0,0), p1 (2,4), p2 (4,0) at t = 0.5 it gives p01 (1,2), p12
        /// (3,2) and the meeting point (2,2).
        /// </summary>
        public static void Split(ControlPoints controlPoints, float t, out ControlPoints start, out ControlPoints end)
        {
            t = Mathf.Clamp01(t);

            Vector2 p01 = Vector2.Lerp(controlPoints.p0, controlPoints.p1, t);
            Vector2 p12 = Vector2.Lerp(controlPoints.p1, controlPoints.p2, t);
            Vector2 p = Vector2.Lerp(p01, p12, t);

            start = new ControlPoints
            {
                p0 = controlPoints.p0,
                p1 = p01,
                p2 = p
            };

            end = new ControlPoints
            {
                p0 = p,
                p1 = p12,
                p2 = controlPoints.p2
            };
        }

        private static bool CanSubdivide(ControlPoints controlPoints, int subdivisionDepth)
        {
            // Stops at depth 64, or once all three control points lie within 0.0001 of each other.
            return subdivisionDepth < MAX_SUBDIVISION_DEPTH && 
                  ((controlPoints.p0 - controlPoints.p1).sqrMagnitude > MINIMAL_SUBDIVISION_LENGTH_SQ || 
                   (controlPoints.p1 - controlPoints.p2).sqrMagnitude > MINIMAL_SUBDIVISION_LENGTH_SQ || 
                   (controlPoints.p0 - controlPoints.p2).sqrMagnitude > MINIMAL_SUBDIVISION_LENGTH_SQ);
        }

        private static bool IsTriangleAreaValid(ControlPoints controlPoints, float maxAreaError)
        {
            Vector2 mid = controlPoints.Position(.5f);

            Vector2 mp0 = mid - controlPoints.p0;
            Vector2 mp2 = controlPoints.p2 - controlPoints.p0;

            // The Vector2 arguments become Vector3 with z = 0, so cross.z is the 2D cross product
            // and area is that of the triangle p0, midpoint, p2; for the curve above it is exactly
            // 4, not below MIN_AREA_ERROR, so that curve gets split.
            Vector3 cross = Vector3.Cross(mp0, mp2);
            float area = .5f * Mathf.Abs(cross.z);

            return area < maxAreaError;
        }

        private static bool AreTangentsValid(ControlPoints controlPoints, float maxAngleThreshold)
        {
            Vector2 t0 = controlPoints.p1 - controlPoints.p0;
            Vector2 t1 = controlPoints.p2 - controlPoints.p1;
            float dot = Vector2.Dot(t0, t1);

            // dot >= 0 rejects turns over 90°, which squaring alone would hide; the squared test
            // then means cos(angle) ≥ cos(12°) without square roots. A zero-length tangent gives
            // dot 0 and passes.
            return dot >= 0 && dot * dot >= t0.sqrMagnitude * t1.sqrMagnitude * maxAngleThreshold;
        }

        private static bool IsStraightLine(ControlPoints controlPoints, float maxAngleError, float maxAreaError)
        {
            return IsTriangleAreaValid(controlPoints, maxAreaError) && AreTangentsValid(controlPoints, maxAngleError);
        }
    }
}
