/*
 * Lets the player paint roads or rail onto the city grid and erase them, collecting each stroke as
 * pending edits that are then applied and saved or reverted. EnterMode registers for
 * InfrastructureEvent, hides vehicles, stops congestion spawning, sets infrastructure camera
 * constraints, subscribes to touch input and shows the HUD; ExitMode finalizes pending edits and
 * undoes those steps. Touches and drags are turned into grid tiles and passed to the
 * InfrastructureEditor, using AddToPath for a paint type or Erase when the paint type is Ground.
 * Mode changes go through InfrastructureEvents, some dispatched by this class itself and received
 * back through HandleEvent, and these switch the state machine and camera controls. Lifting a
 * finger finalizes the stroke: it is reverted if nothing was edited, confirmed through a dialog if
 * flagged, and otherwise applied.
 */
using UnityEngine;
using System;
using System.Collections.ObjectModel;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    using Core.Singleton;
    using Core.Utils;
    using Views.Dialogs;
    using Camera;
    using CityTransportTycoon.Scripts.City.Buildings;
    using CityTransportTycoon.Scripts.City.Infrastructure;
    using CityTransportTycoon.Scripts.City.Terra;
    using Core.Events;
    using Core.InputSystem;
    using Core.Types;
    using Enums;
    using Common.Events;
    using Core.SaveSystem;
    using Copper.Module.ViewManagerSystem;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

    public class InfrastructureInputMode : BaseInputMode, IEventObserver
    {
        /// <summary>
        /// The states carry no behaviour of their own; only CurrentStateId is read, to decide
        /// whether touches draw and where quick pan returns to.
        /// </summary>
        private Core.StateMachine.StateMachine<Core.StateMachine.State, InfrastructureInputModeStateId> stateMachine;

        /// <summary>
        /// Holds the pending path or erase edits until ApplyChanges or RevertChanges is called on
        /// it.
        /// </summary>
        private InfrastructureEditor editor;

        /// <summary>
        /// Ignores repeated touch events on the same tile during a drag. It is cleared on apply and
        /// revert so the next stroke can start on that same tile.
        /// </summary>
        private CityTile lastTouchedCityTile;
        /// <summary>
        /// Set from the data of the InfrastructureDeleteBuildingConfirmation event, and cleared on
        /// entry, apply and revert.
        /// </summary>
        private bool requireConfirmation;

        private readonly Type[] relayEventTypes = new Type[] { typeof(InfrastructureEvent) };

        public InfrastructureInputMode(InputModeId modeId) : base(modeId)
        {
            // State machine setup
            var numStates = Enum.GetValues(typeof(InfrastructureInputModeStateId)).Length;
            stateMachine = new Core.StateMachine.StateMachine<Core.StateMachine.State, InfrastructureInputModeStateId>(numStates);
            stateMachine.AddState(InfrastructureInputModeStateId.MoveCamera, new Core.StateMachine.State());
            stateMachine.AddState(InfrastructureInputModeStateId.QuickCameraPan, new Core.StateMachine.State());
            stateMachine.AddState(InfrastructureInputModeStateId.PlaceRoads, new Core.StateMachine.State());
            stateMachine.AddState(InfrastructureInputModeStateId.DeleteRoads, new Core.StateMachine.State());

            editor = new InfrastructureEditor();
        }

        /// <summary>
        /// Are we drawing on the city grid?
        /// </summary>
        private bool IsDrawing()
        {
            return stateMachine.CurrentStateId == InfrastructureInputModeStateId.PlaceRoads ||
                   stateMachine.CurrentStateId == InfrastructureInputModeStateId.DeleteRoads;
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is InfrastructureEvent)
            {
                switch ((InfrastructureEvent) gameEvent)
                {
                    // Pending edits are settled before the camera takes over. Paint type Ground
                    // makes any later return to drawing go to delete mode.
                    case InfrastructureEvent.CameraModeEntered:
                    {
                        FinalizePlacement();
                        EventRelay.Dispatch(CameraEvent.EnableCameraControls);
                        stateMachine.SwitchState(InfrastructureInputModeStateId.MoveCamera);
                        editor.InfrastructureTypeToPaint = InfrastructureType.Ground;
                    } break;
                    // Pending edits and the paint type are kept, so OnMultiTouchEnd can resume the
                    // prior drawing mode with the stroke still open.
                    case InfrastructureEvent.QuickCameraPanModeEntered:
                    {
                        EventRelay.Dispatch(CameraEvent.PanOnly);
                        stateMachine.SwitchState(InfrastructureInputModeStateId.QuickCameraPan);
                    } break;
                    // Pending edits are not finalized here, so returning from quick pan continues
                    // the current stroke. The data must be an InfrastructureType.
                    case InfrastructureEvent.PlaceRoadsModeEntered:
                    {
                        EventRelay.Dispatch(CameraEvent.DisableCameraControls);
                        stateMachine.SwitchState(InfrastructureInputModeStateId.PlaceRoads);
                        var infrastructureType = (InfrastructureType) data;
                        editor.InfrastructureTypeToPaint = infrastructureType;
                        editor.UpdateInfrastructureCountDisplay(infrastructureType.ConvertToCompositeType());
                    } break;
                    // Ground is used as the erase marker, and both OnTileTouched and
                    // OnMultiTouchEnd rely on it.
                    case InfrastructureEvent.DeleteRoadsModeEntered:
                    {
                        FinalizePlacement();
                        EventRelay.Dispatch(CameraEvent.DisableCameraControls);
                        stateMachine.SwitchState(InfrastructureInputModeStateId.DeleteRoads);
                        editor.InfrastructureTypeToPaint = InfrastructureType.Ground;
                    } break;
                    case InfrastructureEvent.InfrastructureDeleteBuildingConfirmation:
                    {
                        // The data must be a bool. It decides whether FinalizePlacement asks for
                        // confirmation.
                        requireConfirmation = (bool) data;
                    } break;
                }
            }
        }

        public override void EnterMode(object data = null)
        {
            // Registration comes first so that mode events dispatched while in this mode reach
            // HandleEvent. ExitMode unregisters the same types.
            EventRelay.Register(this, relayEventTypes);

            // Each entry starts fresh in PlaceRoads with a two-lane road and no pending
            // confirmation.
            Initialize();

            // Hide all vehicles while we are in the GridView
            ReadOnlyCollection<Depot> depotCollection = BaseSingleton<City>.Instance.EntityCollection.Depots;
            foreach (var depot in depotCollection)
            {
                depot.HideVehicles();
            }
            BaseSingleton<City>.Instance.VehicleCollection.HideVehicles();
            // Spawning stays off for the whole mode and is turned back on in ExitMode.
            Vehicles.CongestionSystem.EnableSpawning = false;

            // Change the camera constraints
            var constraints = Camera.CityCamera.CameraSettings.GetInputModeConstraints(CameraSettingsMode.Infrastructure);
            CityManager.CityCamera.ChangeCameraConstraints(constraints, CameraSettingsMode.Infrastructure);

            // Listen for touches
            InputSystem.onTouch += OnTouch;
            InputSystem.onDrag += OnDrag;
            InputSystem.onMultiDrag += OnMultiDrag;
            InputSystem.onTouchEnd += OnTouchEnd;
            InputSystem.onMultiTouchEnd += OnMultiTouchEnd;

            ViewManager.Instance.AddView(View.InfrastructureHUDView);
            // Resets the displayed count for all infrastructure to zero.
            editor.UpdateInfrastructureCounts(InfrastructureCompositeType.AllInfrastructure, 0);

            EventRelay.Dispatch<CityStateEvent>(CityStateEvent.InfrastructureStateEntered);
        }

        public override void ExitMode()
        {
            // Give pending road updates a chance to process
            FinalizePlacement();

            // Put the camera back into the route draw state so we can pan around for a
            // bit longer before we fully leave the camera mode.
            if (stateMachine.CurrentStateId != InfrastructureInputModeStateId.MoveCamera)
            {
                // MoveCamera already enabled the controls when it was entered, so they are only
                // re-enabled from the other states.
                EventRelay.Dispatch(CameraEvent.EnableCameraControls);
            }

            // Show vehicles
            ReadOnlyCollection<Depot> depotCollection = BaseSingleton<City>.Instance.EntityCollection.Depots;
            foreach (var depot in depotCollection)
            {
                depot.ShowVehicles();
            }
            BaseSingleton<City>.Instance.VehicleCollection.ShowVehicles();
            Vehicles.CongestionSystem.EnableSpawning = true;

            // Remove listeners for touches
            InputSystem.onTouch -= OnTouch;
            InputSystem.onDrag -= OnDrag;
            InputSystem.onMultiDrag -= OnMultiDrag;
            InputSystem.onTouchEnd -= OnTouchEnd;
            InputSystem.onMultiTouchEnd -= OnMultiTouchEnd;

            EventRelay.Unregister(this, relayEventTypes);
        }

        private void Initialize()
        {
            stateMachine.SwitchState(InfrastructureInputModeStateId.PlaceRoads);
            requireConfirmation = false;

            // Initial infrastructure paint
            editor.InfrastructureTypeToPaint = InfrastructureType.Road2Lane;

            // Enter the disabled camera state by default
            EventRelay.Dispatch(CameraEvent.DisableCameraControls);
        }

        private void OnTouch(Vector2 touchPosition)
        {
            // A single touch and a drag both go to OnTileTouched. A drag passes only its current
            // position.
            OnTileTouched(touchPosition);
        }

        private void OnDrag(Vector2 previousPosition, Vector2 currentPosition)
        {
            OnTileTouched(currentPosition);
        }

        private void OnMultiDrag(Vector2 previousPos, Vector2 currentPos, float pinchRatio, float twistAngle)
        {
            // While in QuickCameraPan, IsDrawing is false, so later multi-drag events do not
            // dispatch the pan event again.
            if (IsDrawing())
            {
                // After starting a multi drag, we move to quick pan mode
                EventRelay.Dispatch(InfrastructureEvent.QuickCameraPanModeEntered);

                if (!editor.HasEdited)
                {
                    // It is possible that our last touch placed an initial deallocation change and then
                    // was stopped by the multi-touch to begin panning. If no changes are pending so
                    // we can safely reverse the first change. We do not fully finalize since more changes
                    // may be made for continued panning.
                    RevertChanges();
                }
            }
        }

        /// <summary>
        /// Lifting a single finger ends the stroke, so each stroke is applied and saved once, or
        /// reverted.
        /// </summary>
        private void OnTouchEnd()
        {
            // Complete any one-finger pan actions
            FinalizePlacement();
        }

        private void OnMultiTouchEnd()
        {
            // Only a multi-touch that ended a quick pan restores drawing. For example, a Ground
            // paint type goes back to delete mode, while Road2Lane goes back to PlaceRoads with
            // Road2Lane.
            if (stateMachine.CurrentStateId == InfrastructureInputModeStateId.QuickCameraPan)
            {
                // Return back to whatever prior action we were completing
                if (editor.InfrastructureTypeToPaint == InfrastructureType.Ground)
                {
                    EventRelay.Dispatch(InfrastructureEvent.DeleteRoadsModeEntered);
                }
                else
                {
                    EventRelay.Dispatch(InfrastructureEvent.PlaceRoadsModeEntered, editor.InfrastructureTypeToPaint);
                }
            }
        }

        private void OnTileTouched(Vector2 touchPosition)
        {
            if (IsDrawing())
            {
                // Projects the screen point onto the ground and rounds it to grid coordinates to
                // look up the tile.
                Vector3 groundPos = CameraUtils.ScreenToGround(touchPosition);
                Point gridPos = groundPos.WorldToGrid();
                CityTile cityTile = BaseSingleton<City>.Instance.TileCollection[gridPos.x, gridPos.y];

                // We have touched off the edge of the city grid so don't do anything
                if (cityTile == null || lastTouchedCityTile == cityTile || !cityTile.IsValid)
                {
                    return;
                }

                lastTouchedCityTile = cityTile;

                // Don't place buildings over other buildings or where they don't belong
                var entityOnTile = BaseSingleton<City>.Instance.EntityCollection.GetEntityOnTile(cityTile);
                // A tile is blocked only if it holds an entity that is not an RCITBuilding. Empty
                // tiles and RCITBuilding tiles can be edited.
                bool isTileOnBuilding = (entityOnTile != null) ? (entityOnTile is RCITBuilding) == false : false;
                if (isTileOnBuilding)
                {
                    return;
                }

                // Painting rail onto a road tile, or road onto a rail tile, is rejected, so one
                // kind never overwrites the other.
                bool attemptingImproperRailRoad =
                    (editor.InfrastructureTypeToPaint.ConvertToCompositeType().IsRail() &&
                     cityTile.InfrastructureCompositeType.IsRoad()) ||
                    (editor.InfrastructureTypeToPaint.ConvertToCompositeType().IsRoad() &&
                     cityTile.InfrastructureCompositeType.IsRail());
                if (attemptingImproperRailRoad)
                {
                    return;
                }

                // A Ground paint type means erase mode, so the tile is erased rather than added to
                // the path.
                if (editor.InfrastructureTypeToPaint != InfrastructureType.Ground)
                {
                    editor.AddToPath(cityTile);
                }
                else
                {
                    editor.Erase(cityTile);
                }
            }
        }

        /// <summary>
        /// Apply all changes if any changes have been made, revert otherwise
        /// </summary>
        private void FinalizePlacement()
        {
            // The hint view is removed whenever a stroke is finalized.
            if (ViewManager.Instance.IsActiveView(View.HintAssetView))
            {
                ViewManager.Instance.RemoveView(View.HintAssetView);
            }

            if (!editor.HasEdited)
            {
                RevertChanges();
            }
            else if (requireConfirmation)
            {
                // The dialog puts off the decision: the edits stay pending in the editor until
                // accept applies them or close reverts them.
                var dialogData = GameDialogDescriptors.DeleteBuildingConfirmationDescriptor;
                dialogData.acceptButtonCallback = (data) => {
                    ApplyChanges();
                };
                dialogData.closeButtonCallback = (data) => {
                    RevertChanges();
                };
                ViewManager.Instance.AddView(View.GameDialog, dialogData);
            }
            else
            {
                ApplyChanges();
            }
        }

        private void ApplyChanges()
        {
            // Apply all changes made by the editor
            editor.ApplyChanges();
            requireConfirmation = false;
            lastTouchedCityTile = null;

            // Only applied changes are saved. Reverting writes nothing.
            SaveSystem.Save(SaveType.WorldInfrastructure);
        }

        private void RevertChanges()
        {
            // Revert all changes to the city to their original state
            editor.RevertChanges();
            // The same reset as ApplyChanges, so the next stroke starts without a confirmation
            // flag or a remembered tile.
            requireConfirmation = false;
            lastTouchedCityTile = null;
        }
    }
}
