/*
 * Lets the player edit the selected depot's transport line by touching and dragging across city
 * tiles, adding tiles or removing them depending on the current state. EnterMode binds
 * TransportLineEditor to the selected depot, subscribes to input and info panel events, shows the
 * edit panel and checks the line once; ExitMode unsubscribes. A touch must start on a tile the
 * depot is compatible with before drags edit anything, and camera controls stay disabled until
 * that touch ends. Confirm finalizes and saves the line, then switches to Overview or WorldLocked;
 * cancel reverts the editor and returns to Overview.
 */
using System;
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Enums;
using Evrivik.Core;
using Evrivik.Core.Events;
using Evrivik.Core.InputSystem;
using Evrivik.Core.L10N;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.StateMachine;
using Evrivik.Core.Types;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    /// <summary>
    /// Input mode in which the player draws and erases the route of the selected depot's transport line.
    /// </summary>
    public class TransportLinesInputMode : BaseInputMode, IEventObserver
    {
        /// <summary>
        /// Localization keys resolved through Localization.Instance: the edit title labels the info
        /// panel on entry, and the multiple-lines key gives the warning text when confirming fails.
        /// </summary>
        public const string INFOPANEL_DRAW_TITLE_KEY = "transport_line_drawing__info_panel_instructions";
        public const string INFOPANEL_EDIT_TITLE_KEY = "transport_line_editing__info_panel_instructions";
        public const string ERROR_MULTIPLE_LINES_KEY = "transportline__error__multiple_route";

        /// <summary>
        /// Holds only whether DrawRoute or EraseRoute is active; UpdateTile reads it to decide
        /// whether a touched tile is added or removed.
        /// </summary>
        private StateMachine<State, TransportLinesInputModeStateId> stateMachine;
        /// <summary>
        /// True from a touch that began on a compatible tile until that touch ends; OnDrag edits
        /// tiles only while it is set.
        /// </summary>
        private bool tappedOnRoad;
        /// <summary>
        /// Last result of IsTransportLineValid, also sent to the info panel as the confirm button's
        /// unlocked state.
        /// </summary>
        private bool wasTransportLineValid;

        /// <summary>
        /// The same array is passed to Register in EnterMode and Unregister in ExitMode, so the
        /// same event types are added and removed.
        /// </summary>
        private readonly Type[] relayEventTypes =
        {
            typeof(InfoPanelEvent)
}       ;

        public TransportLinesInputMode(InputModeId modeId) : base(modeId)
        {
            // Capacity is the number of TransportLinesInputModeStateId values; both states get
            // null for all three constructor arguments, so here they only mark which editing
            // action is active.
            this.stateMachine = new StateMachine<State, TransportLinesInputModeStateId>(Enum.GetValues(typeof(TransportLinesInputModeStateId)).Length);
            this.stateMachine.AddState(TransportLinesInputModeStateId.DrawRoute, new State(null, null, null));
            this.stateMachine.AddState(TransportLinesInputModeStateId.EraseRoute, new State(null, null, null));
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            // Only InfoPanelEvent values are acted on; other event types and unlisted panel events
            // are ignored.
            if(gameEvent is InfoPanelEvent)
            {
                switch((InfoPanelEvent) gameEvent)
                {
                    case InfoPanelEvent.ConfirmButtonPressed:
                        OnConfirmPressed();
                        break;
                    
                    case InfoPanelEvent.CancelButtonPressed:
                        this.OnCancelPressed();
                        break;

                    case InfoPanelEvent.ToggleToDrawModeButtonPressed:
                        stateMachine.SwitchState(TransportLinesInputModeStateId.DrawRoute);
                        break;
                    
                    case InfoPanelEvent.ToggleToDeleteModeButtonPressed:
                        stateMachine.SwitchState(TransportLinesInputModeStateId.EraseRoute);
                        break;
                }
            }
        }

        public override void EnterMode(object data = null)
        {
            // The as-cast gives null both when nothing is selected and when the selection is not a
            // Depot, and either case throws.
            Depot selectedDepot = BaseSingleton<City>.Instance.SelectionManager.SelectedEntity as Depot;
            if(selectedDepot == null)
            {
                throw new ArgumentNullException("[TransportLinesInputMode] - Cannot enter TransportLinesInputMode without a Selected Depot.");
            }

            // Binds the editor first, because the DepotLineUpdated dispatch below and the touch
            // handlers read TransportLineEditor.Instance.SelectedDepot.
            TransportLineEditor.Instance.SetDepot(selectedDepot);
            selectedDepot.HideVehicles();
            // Clears the drag flag so no drag can edit tiles before a new touch lands on a
            // compatible tile.
            this.tappedOnRoad = false;

            this.RegisterEvents();
            Camera.CameraConstraints cameraConstraints = CityCamera.CameraSettings.GetInputModeConstraints(Camera.CameraSettingsMode.TransportLine);
            CityManager.CityCamera.ChangeCameraConstraints(cameraConstraints, Camera.CameraSettingsMode.TransportLine, false);
            TransportLineEditor.Instance.DrawTransportLines(false);

            // Every entry starts in draw mode, whatever state was active last time.
            stateMachine.SwitchState(TransportLinesInputModeStateId.DrawRoute);

            InfoPanelView.InfoPanelViewParam param = new InfoPanelView.InfoPanelViewParam
            {
                title = Localization.Instance.GetLocalizedString(INFOPANEL_EDIT_TITLE_KEY),
                stateId = InfoPanelViewStateID.EditTransportLine
            };
            ViewManager.Instance.AddOrUpdateView(InfoPanelView.VIEW_ID, param);

            EventRelay.Dispatch(TransportLineEvent.DepotLineUpdated, TransportLineEditor.Instance.SelectedDepot);

            // Sets wasTransportLineValid and the confirm button from the line as loaded, because
            // UpdateTile re-validates only after some edits.
            this.ValidateTransportLine();
            EventRelay.Dispatch(CityStateEvent.TransportLinesStateEntered, null);
        }

        public override void ExitMode()
        {
            this.DeregisterEvents();
        }

        private void RegisterEvents()
        {
            EventRelay.Register(this, this.relayEventTypes);
            InputSystem.onTouch += this.OnTileTouch;
            InputSystem.onDrag += this.OnDrag;
            InputSystem.onTouchEnd += this.OnTileTouchEnd;
        }
        
        private void DeregisterEvents()
        {
            InputSystem.onTouch -= this.OnTileTouch;
            InputSystem.onDrag -= this.OnDrag;
            InputSystem.onTouchEnd -= this.OnTileTouchEnd;
            EventRelay.Unregister(this, this.relayEventTypes);
        }

        private void OnTileTouch(Vector2 touchPosition)
        {
            // Converts the screen point to a ground position, then to the grid coordinates that
            // index the tile collection.
            Point cityTileLocation = CityUtils.WorldToGrid(Evrivik.Core.Utils.CameraUtils.ScreenToGround(touchPosition));
            Terra.CityTile cityTileTapped = City.Instance.TileCollection[cityTileLocation.x, cityTileLocation.y];

            // A touch on a null tile or one the depot cannot use leaves tappedOnRoad false and the
            // camera controls enabled, so the following drag edits nothing.
            if(cityTileTapped != null && CheckIfValidInfrastructureTypeForDepot(cityTileTapped))
            {
                this.tappedOnRoad = true;
                EventRelay.Dispatch(CameraEvent.DisableCameraControls, null);
                UpdateTile(cityTileTapped);
            }
        }
         
        private void OnDrag(Vector2 prevPosition, Vector2 currentPosition)
        {
            if(this.tappedOnRoad)
            {
                Point cityTileLocation = CityUtils.WorldToGrid(Evrivik.Core.Utils.CameraUtils.ScreenToGround(currentPosition));
                Terra.CityTile cityTileDragged = City.Instance.TileCollection[cityTileLocation.x, cityTileLocation.y];
                // Dragged tiles are not checked for compatibility here; DrawRouteOn filters them,
                // and EraseRouteOn removes any tile already on the line.
                if(cityTileDragged != null)
                {
                    UpdateTile(cityTileDragged);
                }
            }
        }

        private void OnTileTouchEnd()
        {
            tappedOnRoad = false;
            // Sent on every touch end, including touches that never disabled the controls.
            EventRelay.Dispatch(CameraEvent.EnableCameraControls, null);
        }

        private void UpdateTile(Terra.CityTile cityTileTapped)
        {
            // Draw mode re-validates only while the line was last invalid, and erase mode only
            // while it was last valid; otherwise wasTransportLineValid and the confirm button keep
            // their previous value.
            switch(this.stateMachine.CurrentStateId)
            {
                case TransportLinesInputModeStateId.DrawRoute:
                    DrawRouteOn(cityTileTapped);
                    if(!this.wasTransportLineValid)
                    {
                        ValidateTransportLine();
                    }
                    break;
                
                case TransportLinesInputModeStateId.EraseRoute:
                    EraseRouteOn(cityTileTapped);
                    if(this.wasTransportLineValid)
                    {
                        ValidateTransportLine();
                    }
                    break;
            }
        }

        private bool CheckIfValidInfrastructureTypeForDepot(Terra.CityTile cityTile)
        {
            return TransportLineEditor.Instance.SelectedDepot.IsCompatibleWithInfrastructure(cityTile.InfrastructureCompositeType);
        }

        private void DrawRouteOn(Terra.CityTile cityTile)
        {
            if(!CheckIfValidInfrastructureTypeForDepot(cityTile))
            {
                return;
            }

            // Adds only new tiles, and only while the line is shorter than the depot's MaxLength;
            // for example, with MaxLength 10 and LineLength 10, further tiles are ignored and no
            // event is sent.
            if(!TransportLineEditor.Instance.ContainsTile(cityTile) && TransportLineEditor.Instance.LineLength < TransportLineEditor.Instance.SelectedDepot.StaticData.MaxLength)
            {
                TransportLineEditor.Instance.AddCityTile(cityTile);
                TransportLineEditor.Instance.DrawTransportLines(true);
                // The redraw and sector update both happen before DepotLineUpdated is dispatched,
                // so listeners receive the depot after both.
                TransportLineEditor.Instance.SelectedDepot.TransportLine.UpdateSectors();

                EventRelay.Dispatch(TransportLineEvent.DepotLineUpdated, TransportLineEditor.Instance.SelectedDepot);
                EventRelay.Dispatch(AudioEvents.TransportLineDrawing, null);
            }
        }

        private void EraseRouteOn(Terra.CityTile cityTile)
        {
            // Tiles that are not on the line are ignored, so dragging over other tiles in erase
            // mode does nothing.
            if(TransportLineEditor.Instance.ContainsTile(cityTile))
            {
                TransportLineEditor.Instance.RemoveCityTile(cityTile);
                TransportLineEditor.Instance.DrawTransportLines(true);
                TransportLineEditor.Instance.SelectedDepot.TransportLine.UpdateSectors();
                
                EventRelay.Dispatch(TransportLineEvent.DepotLineUpdated, TransportLineEditor.Instance.SelectedDepot);
                EventRelay.Dispatch(AudioEvents.TransportLineErasing, null);
            }
        }

        private void ValidateTransportLine()
        {
            // Uses the editor's IsTransportLineValid, which is a different call from the editor's
            // ValidateTransportLine used when confirming.
            this.wasTransportLineValid = TransportLineEditor.Instance.IsTransportLineValid();
            EventRelay.Dispatch(InfoPanelEvent.DoChangeConfirmButtonUnlocked, wasTransportLineValid);
        }

        private void OnConfirmPressed()
        {
            bool finalizedSuccesfully = FinalizePlacement();

            if(finalizedSuccesfully)
            {
                // A depot with no vehicle data yet opens the vehicle configuration view and locks
                // the world; otherwise the mode returns to Overview.
                if(TransportLineEditor.Instance.SelectedDepot.TransportVehicleDatas.Count == 0)
                {
                    ViewManager.Instance.AddOrUpdateView(TransportVehicleConfigView.VIEW_ID, TransportLineEditor.Instance.SelectedDepot);
                    EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.WorldLocked);
                }
                else
                {
                    EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
                }
            }
            else
            {
                // On failure this mode stays active with the current edits, so the player can keep
                // editing.
                ViewManager.Instance.AddView(View.GameWarningMessageView, Localization.Instance.GetLocalizedString(ERROR_MULTIPLE_LINES_KEY));
            }
        }

        private bool FinalizePlacement()
        {
            // Disconnected tiles are removed before the editor validates, whether or not
            // validation then succeeds.
            TransportLineEditor.Instance.RemoveDisconnectedTiles();
                    
            bool isTransportLineValid = TransportLineEditor.Instance.ValidateTransportLine();

            if(isTransportLineValid)
            {
                // Changes are committed and world entities saved only when the line is valid.
                TransportLineEditor.Instance.SaveChanges();
                SaveSystem.Save(SaveType.WorldEntities);
            }

            return isTransportLineValid;
        }

        private void OnCancelPressed()
        {
            // Reverts the editor's changes and redraws the line before switching to Overview.
            TransportLineEditor.Instance.RevertChanges();
            TransportLineEditor.Instance.DrawTransportLines(true);
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
        }
    }
}
