/*
 * Provides pooled, tinted highlight panels. HighlightPanelPool builds its pool from a resource
 * prefab on the first Acquire or Recycle, and puts acquired panels under one shared parent
 * transform. When the pool initializes a panel, the panel caches its renderer and a property
 * block, which SetTint then uses. DestroyPool clears the pool, so the next call builds a new one.
 */
using UPool;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.Highlight
{
    [RequireComponent(typeof(Renderer))]
    public class HighlightPanel : MonoBehaviour, IPoolable
    {
        private const string TINT_COLOR = "_TintColor";

        [SerializeField]
        private float tintAlpha = 0.4f;

        private AbstractPool owner;
        private MaterialPropertyBlock matPropertyBlock;
        private Renderer panelRenderer;

        public void SetTint(Color color)
        {
            // The caller's alpha is replaced, so opaque red becomes red at 0.4 alpha with the
            // default setting.
            color.a = tintAlpha;

            // A property block tints this renderer alone without changing the shared material.
            matPropertyBlock.SetColor(TINT_COLOR, color);
            panelRenderer.SetPropertyBlock(matPropertyBlock);
        }

        public void Recycle()
        {
            owner.Recycle(this);
        }

        /// <summary>
        /// The pool must call this before SetTint or Recycle, because those use the fields set
        /// here.
        /// </summary>
        void IPoolable.Init(AbstractPool owner)
        {
            this.owner = owner;
            matPropertyBlock = new MaterialPropertyBlock();
            panelRenderer = GetComponent<Renderer>();
        }

        void IPoolable.OnAllocate()
        {
            
        }

        void IPoolable.OnDeallocate()
        {
            
        }

        void IPoolable.Destroy()
        {
            Destroy(gameObject);
        }
    }

    public static class HighlightPanelPool
    {
        private const int INITIAL_SIZE = 20;

        private static UPool.Pool<HighlightPanel> panelPool;
        private static Transform allocatedPanelParent;

         public static HighlightPanel Acquire()
        {
            InitializeIfNeeded();

            var panel = panelPool.Acquire();
            panel.transform.SetParent(allocatedPanelParent);
            return panel;
        }

        public static void Recycle(HighlightPanel panel)
        {
            InitializeIfNeeded();

            panelPool.Recycle(panel);
        }

        private static void InitializeIfNeeded()
        {
            if (panelPool == null)
            {
                GameObject panelPrefab = Resources.Load<GameObject>(Common.ScriptableObjects.ResourceReference.LoadedData.HighlightPanelPath);

                panelPool = new UPool.Pool<HighlightPanel>(INITIAL_SIZE, panelPrefab, null, true);
                allocatedPanelParent = new GameObject("Allocated Panels").transform;
            }
        }

        public static void DestroyPool()
        {
            if (panelPool != null)
            {
                panelPool.Destroy(true);
                panelPool = null;
            }
        }
    }
}
