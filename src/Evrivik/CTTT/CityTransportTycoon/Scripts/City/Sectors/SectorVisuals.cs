/*
 * Owns the on-screen feedback for one sector: an info panel fetched lazily from
 * SectorInfoPanelManager, plus particle effects, all placed at a center point the caller stores
 * with SetInfoPanelCenter. Showing a panel reuses the one already held. Hiding or disposing
 * recycles it and drops the reference, so the next show call fetches a fresh panel.
 */
using UnityEngine;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Particles;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors
{
    public class SectorVisuals
    {
        private Sector sector;
        private SectorInfoPanel infoPanel;
        /// <summary>
        /// Stays at Vector3.zero until SetInfoPanelCenter is called, so panels and effects shown
        /// before then appear at the origin.
        /// </summary>
        private Vector3 panelCenterPoint;

        public SectorVisuals(Sector sector)
        {
            this.sector = sector;
        }

        public Vector3 PanelCenterPoint
        {
            get { return panelCenterPoint; }
        }

        public void Dispose()
        {
            if (infoPanel != null)
            {
                infoPanel.Recycle();
                infoPanel = null;
            }
        }

        public void SetInfoPanelCenter(Vector3 panelCenterPoint)
        {
            this.panelCenterPoint = panelCenterPoint;
        }

        public void ShowCompactResourcePanel()
        {
            GetPanel();
            infoPanel.ShowCompact(panelCenterPoint);
        }

        public void ShowFullResourcePanel()
        {
            GetPanel();
            infoPanel.ShowFull(panelCenterPoint);
        }

        public void HideResourcePanels()
        {
            if (infoPanel != null)
            {
                infoPanel.Recycle();
                infoPanel = null;
            }
        }

        public void ShowComplementaryResource(Sector sector)
        {
            GetPanel();
            infoPanel.ShowFull(panelCenterPoint);
        }

        /// <summary>
        /// The compact panel appears only for a challenge sector while the current input mode is
        /// OverviewInputMode. In every other case any held panel is recycled.
        /// </summary>
        public void ShowHintsIfChallenge()
        {
            if (sector.IsChallengeSector && InputModeManager.CurrentMode is OverviewInputMode)
            {
                ShowCompactResourcePanel();
                return;
            }

            HideResourcePanels();
        }

        public void PlayNeedsResolvedEffect()
        {
            ParticleManager.Play(ParticleType.NeedsResolved, panelCenterPoint);
        }

        public void PlayNeedsBalanceUpdateEffect()
        {
            ParticleManager.Play(ParticleType.NeedsUpdated, panelCenterPoint);
        }

        /// <summary>
        /// Fetches a panel only when none is held, so repeated show calls keep a single panel per
        /// sector.
        /// </summary>
        private void GetPanel()
        {
            if (infoPanel == null)
            {
                infoPanel = SectorInfoPanelManager.GetPanel(sector);
            }
        }
    }
}
