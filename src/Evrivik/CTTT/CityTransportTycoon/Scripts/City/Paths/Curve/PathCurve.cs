/*
 * Holds a curve's control points and their adaptive samples, and turns 2D samples into 3D world
 * points, forward or reversed, shifted by a world offset and by a side offset turned to face the
 * direction of travel.
 */
using System.Collections.Generic;
using Evrivik.Core.Utils;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Curve
{
	public class PathCurve
	{
		public ControlPoints ControlPoints { get; private set; }
        public List<Sample2d> Samples { get; private set; }

        public PathCurve(ControlPoints cp)
        {
            Samples = new List<Sample2d>();
			ControlPoints = cp;
            SampleCurves();
        }

		public void SampleCurves()
		{
			Sampler.Sample(ControlPoints, Samples);
		}

		/// <summary>
		/// Each 2D sample maps to the ground plane as (x, 0, y); a point's forward is the direction
		/// to the next sample, and the last sample reuses the previous forward.
		/// </summary>
		public static List<Vector3> Translate(List<Sample2d> samples, Vector3 worldOffset, Vector3 sideOffset)
		{
			List<Vector3> curve = new List<Vector3>();

            Vector3 currentForward = Vector3.zero;
			for(int i = 0; i < samples.Count; i++)
			{
				Vector3 samplePos = new Vector3(samples[i].position.x, 0, samples[i].position.y);

				if(i + 1 < samples.Count)
				{
					Vector3 nextPos = new Vector3(samples[i + 1].position.x, 0, samples[i + 1].position.y);
					currentForward = (nextPos - samplePos).normalized;
				}

				samplePos = ApplySideOffset(samplePos, currentForward, sideOffset);

				Vector3 translatedFinal = samplePos + worldOffset;
				curve.Add(translatedFinal);
			}

			return curve;
		}

        private static Vector3 ApplySideOffset(Vector3 currentPosition, Vector3 forwardVector, Vector3 sideOffset)
        {
            Quaternion rotation = Quaternion.LookRotation(forwardVector, Vector3.up);
            Vector3 finalOffset = rotation * sideOffset;

            return currentPosition + finalOffset;
        }

		/// <summary>
		/// Reverses a copy, so the caller's list is untouched; the forward direction flips, and
		/// with it the side the offset lands on.
		/// </summary>
		public static List<Vector3> Invert(List<Sample2d> samples, Vector3 worldOffset, Vector3 sideOffset) 
		{
			List<Sample2d> reversedSamples = new List<Sample2d>(samples);
			reversedSamples.Reverse();

			return Translate(reversedSamples, worldOffset, sideOffset);
		}
	}
}
