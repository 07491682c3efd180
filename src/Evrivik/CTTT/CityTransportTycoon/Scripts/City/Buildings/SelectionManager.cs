/*
 * Tracks the single selected city entity and drives the panels, camera, tutorial events and sounds
 * that go with it. SelectEntity deselects the previous entity, marks the new one as selected and
 * then branches on its type. Buildings select their sector and open a building panel. Depots go to
 * the transport line editor, update the capacity bubble and open a depot panel. Landmarks and
 * parks get a non-editable panel. DeselectEntity undoes the state for each type and returns to the
 * overview HUD. CycleDepotSelection steps through the depots of one transport family using an
 * index that SelectDepot keeps in sync.
 */
using System;
using System.Collections.ObjectModel;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Enums;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings
{
    public class SelectionManager
    {
        private const string DEPOT_CAPACITY_BUBBLE_PREFAB_PATH = "Views/WorldViews/DepotCapacityBubble";

        public CityEntity SelectedEntity
        {
            get;
            private set;
        }
        /// <summary>
        /// This returns an empty string when nothing is selected or the selection has no save data.
        /// </summary>
        public string EntityName
        {
            get
            {
                if (SelectedEntity != null && SelectedEntity.SaveData != null)
                {
					return SelectedEntity.SaveData.NumberedName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The value -1 means no depot position has been recorded yet. SelectDepot sets it to the
        /// depot's position in its family list.
        /// </summary>
        private int selectedDepotIndex;

        private DepotInfoBubble depotInfoBubble;

        public SelectionManager()
        {
            selectedDepotIndex = -1;

            // The bubble is created once here and reused for every depot selection. Initialize and
            // HideBubble reconfigure it each time.
            depotInfoBubble = MonoBehaviour.Instantiate(Resources.Load(DEPOT_CAPACITY_BUBBLE_PREFAB_PATH) as GameObject)
                .GetComponent<DepotInfoBubble>();
        }

        /// <summary>
        /// Calls the SetSelected method of the entity passed as argument and
        /// stores its reference in the SelectedEntity variable, deselecting the
        /// previous one if not null. It then shows the info panel matching the
        /// selected entity's type and plays its selection sound.
        /// </summary>
        public void SelectEntity(CityEntity entity)
        {
            // Selecting the entity that is already selected skips deselection and SetSelected, but
            // still re-sends the tutorial event, refreshes the panel and replays the sound.
            if(SelectedEntity != entity)
            {
                DeselectEntity();

                // Passing null clears the selection. It returns before any tutorial event, panel
                // or sound.
                if(entity == null)
                {
                    return;
                }

                SelectedEntity = entity;
                SelectedEntity.SetSelected(true);
            }

            // Dispatch tutorial event based on what entity was selected
            DispatchTutorialEvent(TutorialStepCompletionEnum.BuildingSelected);
            // Only one branch runs. Entity types outside these four open no panel here.
            if (SelectedEntity is RCITBuilding)
            {
                SelectRCITAndSector();
            } 
            else if (SelectedEntity is Depot) 
            {
                Depot depot = (SelectedEntity as Depot);
                // The editor receives the depot before drawing. SelectDepot then records the
                // depot's index and opens its panel.
                TransportLineEditor.Instance.SetDepot(depot);
                TransportLineEditor.Instance.DrawTransportLines(false);
                SelectDepot();
            } 
            else if (SelectedEntity is Landmark || SelectedEntity is Park)
            {
                SelectNonEditable();
            }

            PlayBuildingSelectSFX();
        }

        private void DispatchTutorialEvent(TutorialStepCompletionEnum eventEnum)
        {
            // The value stays null for parks, landmarks, depots before the check below, and any
            // other building type. The event is still dispatched with that null.
            string entityType = null;
            if (SelectedEntity is RCITBuilding)
            {
                RCITBuilding building = (SelectedEntity as RCITBuilding);
                switch (building.StaticData.BuildingType)
                {
                    case BuildingTypeEnum.Commercial:
                        entityType = "BUILDING_COMMERCIAL";
                        break;
                    case BuildingTypeEnum.Residential:
                        entityType = "BUILDING_RESIDENTIAL";
                        break;
                    case BuildingTypeEnum.Industrial:
                        entityType = "BUILDING_INDUSTRIAL";
                        break;
                    default:
                        break;
                }
            }
            if (SelectedEntity is Depot)
            {
                entityType = "BUILDING_DEPOT";
            }
            EventRelay.Dispatch<TutorialStepCompletionEnum>(eventEnum, entityType);
        }

        public void DeselectEntity()
        {
            if (SelectedEntity == null)
            {
                return;
            }

            if(SelectedEntity is RCITBuilding)
            {
                // A building selection also selected its sector, so that sector is released here.
                BaseSingleton<City>.Instance.SectorManager.DeselectSector();
            }
            else if (SelectedEntity is Depot)
            {
                BaseSingleton<TransportLineEditor>.Instance.ClearDataAndUnselectDepot();
                depotInfoBubble.HideBubble();
            }

            // The entity is unmarked before the reference is cleared. The overview HUD is then
            // added on every deselect, including the one SelectEntity does just before it opens
            // the next entity's panel.
            SelectedEntity.SetSelected(false);
            SelectedEntity = null;
            ViewManager.Instance.AddView(View.OverviewHUDView, null);
        }

        public void SelectRCITAndSector()
        {
            // This reads the selection through the City's SelectionManager. If that selection is
            // not an RCITBuilding, selectedBuilding is null and the NumberedName reads below
            // throw.
            RCITBuilding selectedBuilding = BaseSingleton<City>.Instance.SelectionManager.SelectedEntity as RCITBuilding;
            Sectors.Sector selectedBuildingSector = BaseSingleton<City>.Instance.SectorManager.GetSectorForBuilding(selectedBuilding);

            if(selectedBuildingSector != null)
            {
                BaseSingleton<City>.Instance.SectorManager.SelectSector(selectedBuildingSector);
            }
            else
            {
                // A missing sector is only logged, and the info panel still opens below.
                DebugTools.LogError ("Error: the selected RCIT has no sector ( {0} )", selectedBuilding.SaveData.NumberedName);
            }

			InfoPanelView.InfoPanelViewParam infoParam = new InfoPanelView.InfoPanelViewParam
			{
				title = selectedBuilding.SaveData.NumberedName,
				stateId = InfoPanelViewStateID.SelectedRCIT
			};
			ViewManager.Instance.AddOrUpdateView(View.RCITInfoPanelView, infoParam);
        }

        public void CycleDepotSelection (int indexChange)
        {
            // This does nothing unless a depot is selected.
            if(SelectedEntity == null || (SelectedEntity as Depot) == null)
            {
                return;
            }

            Depot selectedDepot = (SelectedEntity as Depot);
			ReadOnlyCollection<Depot> allDepotsOfSelectedDepotTransportFamily = City.Instance.EntityCollection.GetDepotsByType(selectedDepot.StaticData.TransportFamily);

            // Update the selected depot index before selecting the new entity
            selectedDepotIndex += indexChange;

            // Maintain depot index within a range of [0, count - 1]
            if(selectedDepotIndex < 0)
            {
                selectedDepotIndex = allDepotsOfSelectedDepotTransportFamily.Count - 1;
            }
            else if(selectedDepotIndex > allDepotsOfSelectedDepotTransportFamily.Count - 1)
            {
                selectedDepotIndex = 0;
            }

            // SelectEntity runs SelectDepot, which recomputes selectedDepotIndex from the list.
            // The stored index therefore always matches the depot actually selected.
            SelectEntity(allDepotsOfSelectedDepotTransportFamily[selectedDepotIndex]);
            // The camera moves after the selection, so the panel and the bubble already describe
            // the depot it centers on.
            CityManager.CityCamera.CenterCameraOnObject(allDepotsOfSelectedDepotTransportFamily[selectedDepotIndex].gameObject);
        }

        private void SelectDepot()
        {
            Depot selectedDepot = BaseSingleton<City>.Instance.SelectionManager.SelectedEntity as Depot;
			// IndexOf returns -1 if the depot is not in its family's list, which matches the
			// initial "no position" value.
			selectedDepotIndex = City.Instance.EntityCollection.GetDepotsByType(selectedDepot.StaticData.TransportFamily).IndexOf(selectedDepot);

            depotInfoBubble.Initialize(selectedDepot, true);

            DepotInfoPanelView.InfoPanelViewDepotParam infoParam = new DepotInfoPanelView.InfoPanelViewDepotParam
            {
                title = selectedDepot.SaveData.NumberedName,
                stateId = InfoPanelViewStateID.Selected,
                errors = selectedDepot.NotificationFlags,
                type = selectedDepot.StaticData.TransportFamily
            };
            ViewManager.Instance.AddOrUpdateView(View.DepotInfoPanelView, infoParam);
        }

        private void SelectNonEditable()
        {
			InfoPanelView.InfoPanelViewParam infoParam = new InfoPanelView.InfoPanelViewParam
			{
				title = City.Instance.SelectionManager.SelectedEntity.SaveData.NumberedName,
				stateId = InfoPanelViewStateID.SelectedNonEditable
			};
			ViewManager.Instance.AddOrUpdateView(View.InfopanelView, infoParam);
        }

        private void PlayBuildingSelectSFX()
        {
            if(SelectedEntity is RCITBuilding)
            {
                RCITBuilding building = (SelectedEntity as RCITBuilding);
                switch (building.StaticData.BuildingType)
                {
                    case BuildingTypeEnum.Residential:
                        EventRelay.Dispatch(AudioEvents.ResidentialSelected, null);
                        break;

                    case BuildingTypeEnum.Commercial:
                        EventRelay.Dispatch(AudioEvents.CommercialSelected, null);
                        break;

                    case BuildingTypeEnum.Industrial:
                        EventRelay.Dispatch(AudioEvents.IndustrialSelected, null);
                        break;
                    default:
                        break;
                }
            }
            else if(SelectedEntity is Depot)
            {
                Depot depot = (SelectedEntity as Depot);
                // No flags plays the normal sound, and any nonzero flag plays the error sound.
                if(depot.NotificationFlags == 0)
                {
                    EventRelay.Dispatch(AudioEvents.DepotSelected, null);
                }
                else
                {
                    EventRelay.Dispatch(AudioEvents.DepotError, null);
                }
            }
            else if(SelectedEntity is Park)
            {
                // Landmarks, and any type not handled above, play no selection sound.
                EventRelay.Dispatch(AudioEvents.ParkSelected, null);
            }
        }
    }
}
