/*
 * Handles player input while the city is in its default browsing state. Touches become taps on
 * grid tiles that select or deselect entities, and a hold on a depot jumps straight into moving
 * it. Info-panel and sector events relayed from the UI either act on the current selection or
 * dispatch a ChangeState event naming the next input mode. EnterMode subscribes to the input
 * callbacks and relay events, starts autosave and sector hints, and saves; ExitMode removes those
 * subscriptions, so the two must be paired or handlers would be added twice. Touch state lives in
 * three fields that OnTouch writes and OnDrag, OnTouchEnd and OnHold read.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
    using System;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Audio;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
    using Evrivik.Core.InputSystem;
    using Evrivik.Core.Singleton;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Enums;
    using Copper.Module.ViewManagerSystem;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
    using Evrivik.Core.Utils;
    using Evrivik.Core.Events;
    using Evrivik.Core.Debugging;
    using Evrivik.Core.Types;
    using Evrivik.Core.L10N;

    using UnityEngine;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

    public class OverviewInputMode : BaseInputMode, IEventObserver
    {
        /// <summary>
        /// Screen point where the current touch began; OnDrag measures drift from this point, not
        /// from the previous drag position.
        /// </summary>
        private Vector2 touchedScreenPosition;
        /// <summary>
        /// Grid cell under the touch start, computed once in OnTouch and reused by OnTouchEnd and
        /// OnHold, so both act on where the finger went down, not where it was lifted.
        /// </summary>
        private Point touchedWorldPosition;
        /// <summary>
        /// True from a touch start until the drag passes the pan threshold or the touch ends; only
        /// a touch that is still a tap at release selects a tile.
        /// </summary>
        private bool touchIsTap;
        /// <summary>
        /// The same array is used to register and unregister, so both calls always cover identical
        /// event types.
        /// </summary>
        private readonly Type[] relayEventTypes = new Type[] 
        {
            typeof(InfoPanelEvent), typeof(SectorEvent) 
        };

        public OverviewInputMode(InputModeId modeId) : base(modeId)
        {
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is InfoPanelEvent)
            {
                // Every info-panel action works on the current selection, so an info-panel event
                // arriving with nothing selected is logged and ignored rather than handled.
                if (BaseSingleton<City>.Instance.SelectionManager.SelectedEntity == null)
                {
                    DebugTools.LogError("Error: received an InfoPanelEvent without a selected Building.");
                    return;
                }

                switch ((InfoPanelEvent)gameEvent)
                {
                    case InfoPanelEvent.CancelButtonPressed:
                        DeselectEntity();
                        break;
                    case InfoPanelEvent.UpgradeButtonPressed:
                        OnInfoPanelUpgradePressed();
                        break;
                    case InfoPanelEvent.SelectedMoveButtonPressed:
                        OnInfoPanelMovePressed();
                        break;
                    case InfoPanelEvent.SelectedEditButtonPressed:
                        OnInfoPanelEditPressed();
                        break;
                    case InfoPanelEvent.SelectedVehicleButtonPressed:
                        OnInfoPanelVehiclePressed();
                        break;
                    case InfoPanelEvent.DepotCyclePrevious:
                        // Previous passes -1 and Next passes 1 to the selection manager's depot
                        // cycling.
                        BaseSingleton<City>.Instance.SelectionManager.CycleDepotSelection(-1);
                        break;
                    case InfoPanelEvent.DepotCycleNext:
                        BaseSingleton<City>.Instance.SelectionManager.CycleDepotSelection(1);
                        break;
                }
            }
            else if (gameEvent is SectorEvent)
            {
                switch ((SectorEvent)gameEvent)
                {
                    case SectorEvent.SectorBuildingSelected:
                        // The data is cast directly, so whoever dispatches SectorBuildingSelected
                        // must pass an RCITBuilding; any other type throws an InvalidCastException
                        // here.
                        RCITBuilding building = (RCITBuilding)data;
                        SelectEntity(building);
                        break;
                }

                // This check runs after the switch for every SectorEvent, not only
                // SectorBuildingSelected, so any sector event that leaves no selection or a
                // non-RCIT selection throws.
                if (!(City.Instance.SelectionManager.SelectedEntity is RCITBuilding))
                {
                    throw new Exception("Error: Received a SectorEvent without a selected RCIT Building.");
                }
            }
        }

        public override void EnterMode(object data = null)
        {
            RegisterEvents();
            // Starts with no pending tap, so a touch end without a fresh touch in this mode
            // selects nothing.
            touchIsTap = false;
            City.Instance.StartAutoSaveTimer();
            City.Instance.SectorManager.EnableHints();

            // An entity already selected on entry is selected again through the selection manager;
            // with no selection, the plain overview HUD is shown instead.
            if (City.Instance.SelectionManager.SelectedEntity != null)
            {
                SelectEntity(City.Instance.SelectionManager.SelectedEntity);
            }
            else
            {
                Copper.Module.ViewManagerSystem.ViewManager.Instance.AddView(View.OverviewHUDView);
            }

            CityManager.CityCamera.ChangeCameraConstraints(CityCamera.CameraSettings.DefaultConstraints, CameraSettingsMode.Overview, false);

            EventRelay.Dispatch<CityStateEvent>(CityStateEvent.OverviewStateEntered);

            // Saves everything on each entry, in addition to the autosave timer started above.
            Core.SaveSystem.SaveSystem.SaveAll();
        }

        /// <summary>
        /// Camera constraints and views set in EnterMode are not reset here; the selected sector is
        /// cleared along with the hints.
        /// </summary>
        public override void ExitMode()
        {
            City.Instance.StopAutoSaveTimer();
            City.Instance.SectorManager.DeselectSector();
            City.Instance.SectorManager.DisableHints();
            DeregisterEvents();
        }

        private void RegisterEvents()
        {
            EventRelay.Register(this, relayEventTypes);
            InputSystem.onTouch += OnTouch;
            InputSystem.onDrag += OnDrag;
            InputSystem.onTouchEnd += OnTouchEnd;
            InputSystem.onHold += OnHold;
        }

        private void DeregisterEvents()
        {
            InputSystem.onTouch -= OnTouch;
            InputSystem.onDrag -= OnDrag;
            InputSystem.onTouchEnd -= OnTouchEnd;
            InputSystem.onHold -= OnHold;
            EventRelay.Unregister(this, relayEventTypes);
        }

        /// <summary>
        /// Ignored while paused, so a touch that began during a pause leaves touchIsTap false and
        /// its release selects nothing.
        /// </summary>
        private void OnTouch(Vector2 touchPosition)
        {
            if (Core.PauseSystem.PauseSystem.IsPaused)
            {
                return;
            }

            touchIsTap = true;
            touchedScreenPosition = touchPosition;

            // A hit collider's transform position is snapped to the grid, so tapping any part of a
            // multi-tile object resolves to the cell of its transform origin; with no hit, the
            // ground point under the screen position is used.
            Collider collider = CameraUtils.RaycastFromInput(touchPosition, CityManager.CityCamera);
            if (collider != null)
            {
                touchedWorldPosition = CityUtils.WorldToGrid(collider.transform.position);
            }
            else
            {
                touchedWorldPosition = CityUtils.WorldToGrid(CameraUtils.ScreenToGround(touchPosition, null));
            }
        }

        private void OnDrag(Vector2 previousPosition, Vector2 currentPosition)
        {
            if (Core.PauseSystem.PauseSystem.IsPaused)
            {
                return;
            }

            // Example: with a PanThreshold of 10, a finger that moves 12 pixels from its start
            // stops being a tap, even if it returns; nothing sets the flag back to true during the
            // drag.
            if ((currentPosition - touchedScreenPosition).magnitude >= CityCamera.CameraSettings.PanThreshold)
            {
                touchIsTap = false;
            }
        }

        private void OnTouchEnd()
        {
            if (Core.PauseSystem.PauseSystem.IsPaused)
            {
                return;
            }

            if (touchIsTap)
            {
                OnTileTapped(City.Instance.TileCollection[touchedWorldPosition.x, touchedWorldPosition.y]);
            }
            // Cleared on every release, so the next tap needs a new OnTouch.
            touchIsTap = false;
        }

        private void OnHold()
        {
            if (Core.PauseSystem.PauseSystem.IsPaused)
            {
                return;
            }

            // Uses the cell stored at touch start.
            CityTile tile = City.Instance.TileCollection[touchedWorldPosition.x, touchedWorldPosition.y];
            CityEntity building = City.Instance.EntityCollection.GetEntityOnTile(tile);

            // Only depots react to a hold. The depot is selected first, then
            // SelectedMoveButtonPressed is dispatched, which this observer receives through the
            // relay and handles as a move, switching to Building mode.
            if (building is Depot)
            {
                City.Instance.SelectionManager.SelectEntity(building);
                EventRelay.Dispatch<InfoPanelEvent>(InfoPanelEvent.SelectedMoveButtonPressed);
            }
        }

        private void OnTileTapped(CityTile tile)
        {
            // Tapping an entity selects it even if another is already selected; tapping empty
            // ground with a selection restores the HUD and deselects; empty ground with nothing
            // selected does nothing.
            CityEntity building = City.Instance.EntityCollection.GetEntityOnTile(tile);
            if (building != null)
            {   // user selected a building
                SelectEntity(building);
            }
            else if (City.Instance.SelectionManager.SelectedEntity != null)
            {   // user deselected the building
                Copper.Module.ViewManagerSystem.ViewManager.Instance.AddOrUpdateView(View.OverviewHUDView);
                DeselectEntity();
            }
        }

        private void SelectEntity(CityEntity entity)
        {
            City.Instance.SelectionManager.SelectEntity(entity);
        }

        private void DeselectEntity()
        {
            City.Instance.SelectionManager.DeselectEntity();
        }

        private void OnInfoPanelUpgradePressed()
        {
            CityEntity entity = City.Instance.SelectionManager.SelectedEntity;

            // After the tutorial is completed the card view always opens; during the tutorial it
            // opens only if the inventory reports that the card can be upgraded. The world is
            // locked while the card view is shown.
            if (TutorialManager.Instance.IsTutorialCompleted || BaseSingleton<CardInventoryManager>.Instance.CanUpgradeCard(entity.StaticData.CardData))
            {
                Copper.Module.ViewManagerSystem.ViewManager.Instance.AddView(View.CardDetailsView, entity.StaticData.CardData);
                EventRelay.Dispatch<CityStateEvent>(CityStateEvent.ChangeState, InputModeId.WorldLocked);
            }
        }

        private void OnInfoPanelMovePressed()
        {
            // The info panel is put into its edit-building state with placement instructions
            // before control passes to Building mode.
            InfoPanelView.InfoPanelViewParam infoPanelViewParams = default(InfoPanelView.InfoPanelViewParam);
            infoPanelViewParams.title = BaseSingleton<Localization>.Instance.GetLocalizedString("building_placement__info_panel_instructions");
            infoPanelViewParams.stateId = InfoPanelViewStateID.EditBuilding;
            Copper.Module.ViewManagerSystem.ViewManager.Instance.AddOrUpdateView(View.InfopanelView, infoPanelViewParams);

            EventRelay.Dispatch<CityStateEvent>(CityStateEvent.ChangeState, InputModeId.Building);
        }

        private void OnInfoPanelEditPressed()
        {
            // The selection is left unchanged so transport-line editing starts from the selected
            // entity.
            EventRelay.Dispatch<CityStateEvent>(CityStateEvent.ChangeState, InputModeId.TransportLine);
        }

        private void OnInfoPanelVehiclePressed()
        {
            // The as-cast yields null when the selection is not a Depot, and that null is passed
            // to the vehicles view.
            var depot = City.Instance.SelectionManager.SelectedEntity as Depot;
            Copper.Module.ViewManagerSystem.ViewManager.Instance.AddOrUpdateView(View.VehiclesHUDView, depot);

            EventRelay.Dispatch<CityStateEvent>(CityStateEvent.ChangeState, InputModeId.WorldLocked);
        }
    }
}
