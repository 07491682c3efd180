/*
 * A plain class that owns two pools built from Resources prefabs, one for line renderers and one
 * for sphere caps, each starting at 30. It also owns a scene container that drawn lines are
 * parented to and a set of the renderers it has handed out. DrawTransportLineRenderer acquires a
 * renderer, initializes it, parents it and tracks it. The reset methods recycle all tracked
 * renderers or a chosen subset. Dispose and Destroy tear everything down.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines
{
    public class TransportLineRendererManager
    {
        const int InitialPoolSize = 30;
        const string TransportLineResourcePath = "City/TransportLines/TransportLine";
        const string SphereCapResourcePath = "City/TransportLines/WhiteSphere";
        const string TransportLineContainerName = "TransportLineContainer";

        /// <summary>
        /// This is a static, mutable field. Renderers compare their color against it to decide
        /// whether to place caps, so changing it changes which lines get caps.
        /// </summary>
        public static Color overlappingColor = Color.white;

        GameObject transportLineContainer;

        /// <summary>
        /// Holds the renderers handed out by this manager and not yet recycled through it.
        /// </summary>
        HashSet<TransportLineRenderer> transportLineRenderers;

        UPool.Pool<TransportLineRenderer> transportLineRenderersPool;
        UPool.Pool<SphereCap> sphereCapsPool;

        public TransportLineRendererManager()
        {
            GameObject transportLineResource = Resources.Load<GameObject>(TransportLineResourcePath);
            transportLineRenderersPool = new UPool.Pool<TransportLineRenderer>(InitialPoolSize, transportLineResource);

            GameObject SphereCapResource = Resources.Load<GameObject>(SphereCapResourcePath);
            sphereCapsPool = new UPool.Pool<SphereCap>(InitialPoolSize, SphereCapResource);

            transportLineContainer = new GameObject(TransportLineContainerName);

            transportLineRenderers = new HashSet<TransportLineRenderer>();
        }

        /// <summary>
        /// Destroy nulls the tracking set, so the draw and reset methods cannot be used after this
        /// call.
        /// </summary>
        public void Destroy()
        {
            transportLineRenderers = null;
            if (transportLineContainer != null)
            {
                GameObject.Destroy(transportLineContainer);
            }
            if (transportLineRenderersPool != null)
            {
                transportLineRenderersPool.Destroy(true);
                transportLineRenderersPool = null;
            }
        }

        public TransportLineRenderer DrawTransportLineRenderer(Vector3[] lineRendererPoints, Color color, bool highPriority = false, List<Vector3> spherePositions = null)
        {
            TransportLineRenderer transportLineRendererComponent = transportLineRenderersPool.Acquire();
            // Initialize runs before the renderer is parented and tracked.
            transportLineRendererComponent.Initialize(lineRendererPoints, color, highPriority, spherePositions);

            transportLineRendererComponent.transform.SetParent(transportLineContainer.transform);

            transportLineRenderers.Add(transportLineRendererComponent);

            return transportLineRendererComponent;
        }

        public void ResetTransportLineRenderers()
        {
            // The whole set is recycled first and cleared afterwards, so it is never changed while
            // being enumerated.
            foreach (TransportLineRenderer transportLineRenderer in transportLineRenderers)
            {
                transportLineRenderer.Recycle();
            }

            transportLineRenderers.Clear();
        }

        public void ResetTransportLineRenderers(HashSet<TransportLineRenderer> transportLineRenderersToRecycle)
        {
            if (transportLineRenderersToRecycle == null)
            {
                return;
            }

            // Each renderer is recycled and dropped from the tracked set. The caller's set is then
            // emptied, so the caller must not reuse those references.
            foreach (TransportLineRenderer transportLineRenderer in transportLineRenderersToRecycle)
            {
                transportLineRenderer.Recycle();

                transportLineRenderers.Remove(transportLineRenderer);
            }

            transportLineRenderersToRecycle.Clear();
        }

        public void Dispose()
        {
            // Tracked renderers are recycled before their pool is destroyed, so their caps go back
            // to the cap pool first.
            ResetTransportLineRenderers();

            transportLineRenderersPool.Destroy(true);
            sphereCapsPool.Destroy(true);

            transportLineRenderers = null;

            GameObject.Destroy(transportLineContainer);
        }

        /// <summary>
        /// Caps acquired here are tracked by the renderer that asked for them, not by this manager.
        /// </summary>
        public SphereCap AcquireSphereCap()
        {
            return sphereCapsPool.Acquire();
        }
    }
}
