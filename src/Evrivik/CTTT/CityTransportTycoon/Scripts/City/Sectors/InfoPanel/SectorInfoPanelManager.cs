/*
 * Keeps a static pool of SectorInfoPanel objects instantiated from the ResourceBubbles prefab
 * under one shared container object. Initialize must run before GetPanel, which acquires a panel
 * and binds it to the given sector.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
    public static class SectorInfoPanelManager
    {
        private const int INITIAL_POOL_SIZE = 10;
        private static GameObject sectorUIContainer;
        private static UPool.Pool<SectorInfoPanel> sectorInfoPool;

        public static void Initialize()
        {
            // The container is reused across calls, but each call builds a new pool.
            if (sectorUIContainer == null)
            {
                sectorUIContainer = new GameObject("SectorPopupsContainer");
                sectorUIContainer.transform.Reset();
            }

            GameObject prefab = Resources.Load<GameObject>("Views/WorldViews/ResourceBubbles");
            sectorInfoPool = new UPool.Pool<SectorInfoPanel>(INITIAL_POOL_SIZE, prefab, sectorUIContainer.transform, false);
        }

        public static void Destroy()
        {
            if (sectorInfoPool != null)
            {
                // The pool is destroyed and nulled, so GetPanel needs another Initialize
                // afterwards.
                sectorInfoPool.Destroy(true);
                sectorInfoPool = null;
            }

            if (sectorUIContainer != null)
            {
                UnityEngine.Object.Destroy(sectorUIContainer);
            }
        }

        public static SectorInfoPanel GetPanel(Sector sector)
        {
            SectorInfoPanel panel = sectorInfoPool.Acquire();
            panel.SetSector(sector);
            return panel;
        }
    }
}
