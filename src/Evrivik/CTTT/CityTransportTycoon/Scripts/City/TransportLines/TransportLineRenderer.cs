/*
 * A pooled component that draws one transport line through its LineRenderer in a single color. It
 * can also place sphere caps at given points when the color is the manager's overlapping color.
 * The pool calls Init with its owner and OnAllocate when handing the object out, and the manager
 * then calls Initialize. Recycle returns the object to its owner, and OnDeallocate hides the line
 * and recycles its caps. Awake must run before Initialize because it fetches the LineRenderer.
 */
using System.Collections.Generic;

using Evrivik.Core;

using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    [RequireComponent(typeof(LineRenderer))]
    public class TransportLineRenderer : MonoBehaviour, UPool.IPoolable
    {
        LineRenderer lineRendererComponent;
        List<SphereCap> sphereCaps;
        UPool.AbstractPool owner;

        static int NUM_CORNER_VERTICES = 5;

        public TransportLineRenderer()
        {
        }

        public void Initialize(Vector3[] lineRendererPoints, Color color, bool highPriority = false, List<Vector3> spherePositions = null)
        {
            // A closed path has its last point equal to its first. For 5 points where the last
            // equals the first, only 4 positions are used and loop lets the LineRenderer join the
            // ends.
            if (lineRendererPoints[0] == lineRendererPoints[lineRendererPoints.Length - 1])
            {
                lineRendererComponent.positionCount = lineRendererPoints.Length - 1;
                lineRendererComponent.loop = true;
            }
            else
            {
                lineRendererComponent.positionCount = lineRendererPoints.Length;
                lineRendererComponent.loop = false;
            }

            lineRendererComponent.SetPositions(lineRendererPoints);
            lineRendererComponent.startColor = color;
            lineRendererComponent.endColor = color;
            // Sorting order 1 draws high-priority lines above lines at 0.
            lineRendererComponent.sortingOrder = highPriority ? 1 : 0;
            lineRendererComponent.enabled = true;
            lineRendererComponent.numCornerVertices = NUM_CORNER_VERTICES;

            // Caps are made only for an exact match with overlappingColor and only when positions
            // are supplied.
            if (color == TransportLineRendererManager.overlappingColor && spherePositions != null)
            {
                InitializeCaps(spherePositions);
            }
        }

        void InitializeCaps(List<Vector3> positions)
        {
            // Caps from an earlier use were already recycled and cleared in OnDeallocate, so
            // clearing here only drops references.
            sphereCaps.Clear();
            foreach (Vector3 pos in positions)
            {
                // Caps come from the manager's shared pool but are tracked here, so they go back
                // in OnDeallocate.
                SphereCap cap = City.Instance.TransportLineRendererManager.AcquireSphereCap();
                cap.transform.position = pos;
                sphereCaps.Add(cap);
            }
        }

        public void TintColor(Color tintColor)
        {
            this.lineRendererComponent.startColor = tintColor;
            this.lineRendererComponent.endColor = tintColor;
        }

        public void Recycle()
        {
            // Loop is turned off and the count set back to 2 before the object is handed back, so
            // the next Initialize starts from a plain open line.
            this.lineRendererComponent.loop = false;
            this.lineRendererComponent.positionCount = 2;
            this.owner.Recycle(this);
        }

        public void SetColor(Color color)
        {
            this.lineRendererComponent.startColor = color;
            this.lineRendererComponent.endColor = color;
        }

        void Awake()
        {
            lineRendererComponent = GetComponent<LineRenderer>();
            // The line starts with no points, so nothing is drawn until Initialize sets them.
            lineRendererComponent.positionCount = 0;
            sphereCaps = new List<SphereCap>();
        }


        void UPool.IPoolable.Init(UPool.AbstractPool owner)
        {
            this.owner = owner;
        }

        void UPool.IPoolable.Destroy()
        {
            Destroy(gameObject);
        }

        void UPool.IPoolable.OnAllocate()
        {
            lineRendererComponent.positionCount = 2;
        }

        void UPool.IPoolable.OnDeallocate()
        {
            // A released line is hidden and emptied, and each of its caps is returned before the
            // list is cleared.
            lineRendererComponent.enabled = false;
            lineRendererComponent.positionCount = 0;
            foreach (SphereCap cap in sphereCaps)
            {
                cap.Recycle();
            }
            sphereCaps.Clear();
        }
    }
}
