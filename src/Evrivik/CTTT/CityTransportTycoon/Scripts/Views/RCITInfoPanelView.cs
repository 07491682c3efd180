/*
 * Specializes the info panel for a selected RCIT building. On enable it caches the selected
 * RCITBuilding and sector, wires the upgrade button, and sets the upgrade button sprite and level
 * label from the building's card data. UpdateView sets the title and tints the title background
 * with the sector's selection color instead of switching button layouts. Upgrade presses, and
 * requests to show or hide complementary resources, go out through EventRelay; resource items it
 * spawns are tracked by type so they can be destroyed together.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Enums;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class RCITInfoPanelView : InfoPanelView
    {
        [Header("RCIT Title Bar")]
        [SerializeField]
        private Image titleBg;
        [SerializeField] 
        private Button upgradeButton;
        [SerializeField] 
        private Image upgradeButtonIcon;
        [SerializeField] 
        private Image upgradeIcon;
        [SerializeField]
        private Text levelText;

        [Header("RCIT Resources")] 
        [SerializeField] 
        private Transform buttonsParent;
        [SerializeField] 
        private GameObject resourcePrefab;

        private RCITBuilding selectedRCIT;
        private Sector selectedSector;

        private Dictionary<ResourceTypeEnum, GameObject> resourceItems;
        
        /// <summary>
        /// Awake runs before the first OnEnable, so the move and info groups are shown and the
        /// dictionary exists before any enable logic runs.
        /// </summary>
        private void Awake()
        {
            Toggle(true, 
                infoButton.transform.parent,
                moveButton.transform.parent);
            resourceItems = new Dictionary<ResourceTypeEnum, GameObject>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            // The selection is read once per enable, so an RCITBuilding must already be selected
            // when the panel is enabled; ToggleUpgradeButtonVisual dereferences selectedRCIT right
            // after.
            selectedRCIT = City.City.Instance.SelectionManager.SelectedEntity as RCITBuilding;
            selectedSector = City.City.Instance.SectorManager.SelectedSector;
            
            upgradeButton.onClick.AddListener(OnUpgradePressed);
            
            ToggleUpgradeButtonVisual();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            upgradeButton.onClick.RemoveListener(OnUpgradePressed);
            selectedRCIT = null;
            selectedSector = null;
        }

        /// <summary>
        /// Needs selectedSector from OnEnable. Any state ID other than SelectedRCIT only logs an
        /// error, and the title and color are still applied.
        /// </summary>
        public override void UpdateView(object data)
        {
            InfoPanelViewParam param = (InfoPanelViewParam)data;
            hudTitle.text =  param.title;
            titleBg.color = selectedSector.GetSelectionColor();
            
            if(param.stateId != InfoPanelViewStateID.SelectedRCIT) 
                DebugTools.LogError("[DepotInfoPanelView] Unexpected state ID for UpdateView");
        }

        /// <summary>
        /// Max level is checked first, so a max-level card shows the max sprite even when it could
        /// otherwise upgrade; the arrow is shown only in the upgradable case.
        /// </summary>
        protected override void ToggleUpgradeButtonVisual()
        {
            base.ToggleUpgradeButtonVisual();
            
            CardData cardData = selectedRCIT.StaticData.CardData;

            if (cardData.IsMaxLevel())
            {
                SetUpgradeButtonVisuals(maxUpgradeSprite, false);
            }
            else if (CardInventoryManager.Instance.CanUpgradeCard(cardData))
            {
                SetUpgradeButtonVisuals(upgradeSprite, true);
            }
            else
            {
                SetUpgradeButtonVisuals(normalBlueSprite, false);
            }
            
            levelText.text = cardData.LevelUid.ToString();
        }

        private void SetUpgradeButtonVisuals(Sprite sprite, bool enableArrow)
        {
            upgradeButtonIcon.sprite = sprite;
            upgradeIcon.enabled = enableArrow;
        }

        private void OnUpgradePressed()
        {
            EventRelay.Dispatch(InfoPanelEvent.UpgradeButtonPressed);
        }

        #region Panel UI State Selection
        
        protected override void SetToDetailedInfoUI()
        {
            base.SetToDetailedInfoUI();
        }
        
        #endregion Panel UI State Selection
        
        #region Resource Production
        
        /// <summary>
        /// Destroys each spawned object, then empties the dictionary so it holds no references to
        /// destroyed objects.
        /// </summary>
        private void ClearResources()
        {
            foreach (KeyValuePair<ResourceTypeEnum,GameObject> resourcePair in resourceItems)
            {
                Destroy(resourcePair.Value);
            }
            resourceItems.Clear();
        }

        /// <summary>
        /// Sends the resource type as the event payload so sector listeners know which resource to
        /// highlight.
        /// </summary>
        private void OnShowComplementary(ResourceTypeEnum resourceToShow)
        {
            EventRelay.Dispatch(SectorEvent.ShowComplementary, resourceToShow);
        }
        private void OnHideComplementary()
        {
            EventRelay.Dispatch(SectorEvent.HideComplementary);
        }
        
        #endregion Resource Production
    }
}
