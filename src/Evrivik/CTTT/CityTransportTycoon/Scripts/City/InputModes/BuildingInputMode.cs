/*
 * Runs the city's place-or-edit mode for a single building. Entering with card data spawns a new
 * entity on the ground point under the screen centre. Entering with an existing entity records its
 * grid position, rotation and size so the edit can be undone. The touch, drag and touch-end
 * handlers lift the building when its collider is hit, make it follow the finger, then snap it to
 * the grid and recheck validity. Info panel button events confirm, cancel, rotate or delete the
 * building. The shared isDone flag tells ExitMode whether the edit still needs reverting, and
 * EnterMode subscribes the handlers that ExitMode removes.
 */
using System;
using System.Collections.Generic;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.Core.InputSystem;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.Core.Time;
using Evrivik.Core.Types;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Particles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Enums;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    public class BuildingInputMode : BaseInputMode, IEventObserver
    {
        /// <summary>
        /// Payload for entering from a card. When isCardDrag is set, the building starts out
        /// lifted, so the drag already in progress moves it at once.
        /// </summary>
        public struct BuildingInputMixedData
        {
            public Data.StaticData.Card.CardData cardData;
            public bool isCardDrag;
        }

        public const string INFOPANEL_TITLE_KEY = "building_placement__info_panel_instructions";
        /// <summary>
        /// SetCameraConstraints compares Size against these two values: 1 or less counts as small,
        /// 10 or more as large, and anything between as medium (for example, a Size of 4 is
        /// medium).
        /// </summary>
        private const int SMALL_BUILDING_THRESHOLD = 1;
        private const int LARGE_BUILDING_THRESHOLD = 10;

        /// <summary>
        /// Set by ApplyChanges and RevertChanges. ExitMode reverts the edit only while this is
        /// still false, so leaving the mode any other way undoes the move or the spawn.
        /// </summary>
        private bool isDone;
        private readonly BuildingEditingObject editingObject;
        /// <summary>
        /// Route tiles of an existing depot, captured when the mode is entered; the set stays empty
        /// for other entities. A moved depot is checked against this set, and a non-empty set makes
        /// delete tear down the depot's line. ExitMode clears it.
        /// </summary>
        private HashSet<CityTile> editingDepotRouteTiles;
        private CityEntity editingBuilding;
        /// <summary>
        /// Chooses add or move when saving, destroy or reset when reverting, and whether a card is
        /// consumed on confirm.
        /// </summary>
        private bool isNewEntity;
        private int placingCost;
        /// <summary>
        /// True while the building is lifted. OnDrag and OnTouchEnd do nothing unless it is set.
        /// </summary>
        private bool isTapped;

        /// <summary>
        /// These are assigned only when an existing entity is being edited. ResetMovement and
        /// MoveEntity rely on them.
        /// </summary>
        private Point startingPos;
        private RotationAngle startingRot;
        private int startingWidth;
        private int startingLength;

        /// <summary>
        /// The same array is used to register and unregister, so HandleEvent receives only
        /// InfoPanelEvent values.
        /// </summary>
        private readonly Type[] relayEventTypes = { typeof(InfoPanelEvent) };

        public BuildingInputMode(InputModeId modeId) : base(modeId)
        {
            editingObject = new BuildingEditingObject();
            editingDepotRouteTiles = new HashSet<CityTile>();
        }

        /// <summary>
        /// Cancel and delete act and then leave for Overview. Confirm lets ApplyChanges pick the
        /// next mode itself. Rotate keeps the mode active.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is InfoPanelEvent)
            {
                var gievt = (InfoPanelEvent)gameEvent;
                switch (gievt)
                {
                    case InfoPanelEvent.ConfirmButtonPressed:
                        {
                            ApplyChanges();
                            break;
                        }
                    case InfoPanelEvent.CancelButtonPressed:
                        {
                            RevertChanges();
                            ReturnToOverview();
                            break;
                        }
                    case InfoPanelEvent.BuildingRotateButtonPressed:
                        {
                            RotateBuilding();
                            break;
                        }
                    case InfoPanelEvent.BuildingDeleteButtonPressed:
                        {
                            DeleteBuilding();
                            ReturnToOverview();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Null data falls back to the currently selected entity and throws if there is none. Init
        /// must run before SetCameraConstraints and PreselectBuilding, because both of them use
        /// editingBuilding.
        /// </summary>
        public override void EnterMode(object data)
        {
            isDone = false;
            if (data == null)
            {
                data = BaseSingleton<City>.Instance.SelectionManager.SelectedEntity;
                if (data == null)
                {
                    throw new ArgumentNullException(
                        "[BuildingInputMode] - Cannot enter BuildingInputMode without a SelectedBuilding or CardData.");
                }
            }

            Init(data);
            PreselectBuilding(data);

            EventRelay.Register(this, relayEventTypes);
            SetCameraConstraints();

            InputSystem.onTouch += OnTouch;
            InputSystem.onTouchEnd += OnTouchEnd;
            InputSystem.onDrag += OnDrag;

            EventRelay.Dispatch(CityStateEvent.BuildingCityStateEntered);
        }

        public override void ExitMode()
        {
            editingObject.Detach();
            if (!isDone)
            {
                RevertChanges();
            }

            editingDepotRouteTiles.Clear();
            editingBuilding = null;
            EventRelay.Unregister(this, relayEventTypes);

            InputSystem.onTouch -= OnTouch;
            InputSystem.onDrag -= OnDrag;
            InputSystem.onTouchEnd -= OnTouchEnd;
        }

        /// <summary>
        /// For card data, the screen centre is projected onto the ground plane at height 0 and
        /// converted to a grid position, and the new entity is created there. Any other payload
        /// type throws. Both branches end by attaching the footprint and setting the confirm
        /// button's lock state from its validity.
        /// </summary>
        private void Init(object data)
        {
            if (data is BuildingInputMixedData)
            {
                var cardData = ((BuildingInputMixedData)data).cardData;
                EntityData entityData = cardData.EntityData;
                var spawnPos = CameraUtils.ScreenToGround(
                    new Vector2(Screen.width * 0.5f, Screen.height * 0.5f),
                    (UnityEngine.Camera)CityManager.CityCamera,
                    0);
                var gridPos = spawnPos.WorldToGrid();
                // The placing cost is stored for a new entity. The starting position fields are
                // left untouched, because a new entity is destroyed rather than reset on revert.
                editingBuilding = entityData.CreateEntity(gridPos);
                isNewEntity = true;
                editingBuilding.SetSelected(true);

                if (editingBuilding is Depot)
                {
                    BaseSingleton<TransportLineEditor>.Instance.SetDepot(editingBuilding as Depot);
                    BaseSingleton<TransportLineEditor>.Instance.DrawTransportLines();
                }

                placingCost = cardData.PlacingCost;
            }
            else if (data is CityEntity)
            {
                editingBuilding = data as CityEntity;
                isNewEntity = false;
                startingPos = editingBuilding.GridPos;
                startingRot = editingBuilding.Rotation;
                startingWidth = editingBuilding.Width;
                startingLength = editingBuilding.Length;

                // The ground under an existing building is grass while it is being edited.
                // ResetMovement sets it back to automatic.
                editingBuilding.SetGround(GroundType.Grass);

                if (editingBuilding is Depot)
                {
                    var depot = editingBuilding as Depot;
                    editingDepotRouteTiles = depot.GetAllRouteTiles();
                    BaseSingleton<TransportLineEditor>.Instance.SetDepot(depot);
                    BaseSingleton<TransportLineEditor>.Instance.DrawTransportLines();
                }
            }
            else
            {
                throw new ArgumentNullException("[BuildingCityState] - passed an invalid type of data.");
            }

            // RCIT buildings show a tint during editing, which SaveBuildingToWorld clears on
            // confirm.
            if (editingBuilding is RCITBuilding)
            {
                editingBuilding.ShowDefaultTint();
            }
            editingObject.Attach(editingBuilding);

            ValidatePlacement();
        }

        /// <summary>
        /// Picks the camera constraint preset from the building's Size, using the thresholds above.
        /// </summary>
        private void SetCameraConstraints()
        {
            if (editingBuilding.Size <= SMALL_BUILDING_THRESHOLD)
            {
                var cameraConstraints = CityCamera.CameraSettings.GetInputModeConstraints(CameraSettingsMode.SmallBuilding);
                CityManager.CityCamera.ChangeCameraConstraints(cameraConstraints, CameraSettingsMode.SmallBuilding);
            }
            else if (editingBuilding.Size >= LARGE_BUILDING_THRESHOLD)
            {
                var cameraConstraints = CityCamera.CameraSettings.GetInputModeConstraints(CameraSettingsMode.LargeBuilding);
                CityManager.CityCamera.ChangeCameraConstraints(cameraConstraints, CameraSettingsMode.LargeBuilding);
            }
            else
            {
                var cameraConstraints = CityCamera.CameraSettings.GetInputModeConstraints(CameraSettingsMode.MediumBuilding);
                CityManager.CityCamera.ChangeCameraConstraints(cameraConstraints, CameraSettingsMode.MediumBuilding);
            }
        }

        /// <summary>
        /// Clears any leftover lift state. Only a card-drag payload lifts the building immediately;
        /// every other entry waits for a tap on its collider.
        /// </summary>
        private void PreselectBuilding(object data)
        {
            isTapped = false;
            if (data is BuildingInputMixedData)
            {
                if (((BuildingInputMixedData)data).isCardDrag)
                {
                    OnBuildingTapped();
                }
            }
        }

        /// <summary>
        /// Takes the tiles bordering the depot footprint and returns true at the first one found in
        /// the route tiles captured on entry. An empty captured set always gives false.
        /// </summary>
        private bool DepotBuildingIsTouchingTransportLines()
        {
            var depot = (Depot)editingBuilding;
            // The size point is built as (Length, Width), in that order.
            var neighbours = BaseSingleton<City>.Instance.TileCollection.GetTileNeighbours(depot.GridPos,
                new Point(depot.Length, depot.Width));
            for (int i = 0, neighboursCount = neighbours.Count; i < neighboursCount; i++)
            {
                if (editingDepotRouteTiles.Contains(neighbours[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For a non-square building, the grid anchor comes from the current world position using
        /// the pre-rotation dimensions. Width and Length are read again after Rotate, so the world
        /// position and footprint follow the new dimensions and validity is rechecked. A square
        /// building only turns, leaving its footprint and validity as they were.
        /// </summary>
        private void RotateBuilding()
        {
            if (editingBuilding.Width != editingBuilding.Length)
            {
                var pos = editingBuilding.transform.localPosition.WorldToGrid(editingBuilding.Width, editingBuilding.Length);
                editingBuilding.Rotate();
                editingBuilding.SetCityTileCollectionPosition(pos);
                var newWorldPos = pos.GridToWorld(editingBuilding.Width, editingBuilding.Length);
                editingObject.SetPosition(newWorldPos);
                editingObject.ResizeFootprint(editingBuilding.Width, editingBuilding.Length);
                editingObject.UpdateFootprint();
                ValidatePlacement();
            }
            else
            {
                editingBuilding.Rotate();
            }
        }

        /// <summary>
        /// isDone is set first, so that the state change triggered below does not make ExitMode
        /// revert the confirmed edit. The next mode depends on the depot: with no transport line it
        /// opens line drawing and its instructions, with a line but no vehicles it opens the
        /// vehicles HUD and locks the world, and in every other case it returns to Overview.
        /// </summary>
        private void ApplyChanges()
        {
            isDone = true;

            SaveBuildingToWorld();

            DispatchTutorialEvent(TutorialStepCompletionEnum.BuildingPlaced);

            if (isNewEntity)
            {
                BaseSingleton<CardInventoryManager>.Instance.PlaceCard(editingBuilding.StaticData.CardData);
                EventRelay.Dispatch(CityEvent.BuildingPlaced, editingBuilding);

                // A new non-RCIT building is left selected after placement.
                if (!(editingBuilding is RCITBuilding))
                {
                    BaseSingleton<City>.Instance.SelectionManager.SelectEntity(editingBuilding);
                }
            }

            if (editingBuilding is Depot)
            {
                var depot = editingBuilding as Depot;
                if (depot.TransportLine.IsEmpty())
                {
                    EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.TransportLine);

                    var infoPanelParamsView = new InfoPanelView.InfoPanelViewParam()
                    {
                        title = BaseSingleton<Localization>.Instance.GetLocalizedString("transport_line_drawing__info_panel_instructions"),
                        stateId = InfoPanelViewStateID.PlaceNewTransportLine,
                    };

                    ViewManager.Instance.AddOrUpdateView(View.InfopanelView, infoPanelParamsView);
                }
                else if (depot.TransportVehicleDatas.Count == 0)
                {
                    ViewManager.Instance.AddOrUpdateView(View.VehiclesHUDView, depot);
                    EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.WorldLocked);
                }
                else
                {
                    ReturnToOverview();
                }
            }
            else
            {
                ReturnToOverview();
            }
        }

        /// <summary>
        /// The tutorial receives null for buildings other than depots and the three listed RCIT
        /// types. The depot check comes second, so it overrides any earlier value.
        /// </summary>
        private void DispatchTutorialEvent(TutorialStepCompletionEnum eventEnum)
        {
            string buildingTypeAsString = null;

            if (editingBuilding is RCITBuilding)
            {
                var building = editingBuilding as RCITBuilding;
                switch (building.StaticData.BuildingType)
                {
                    case BuildingTypeEnum.Commercial:
                        buildingTypeAsString = "BUILDING_COMMERCIAL";
                        break;
                    case BuildingTypeEnum.Residential:
                        buildingTypeAsString = "BUILDING_RESIDENTIAL";
                        break;
                    case BuildingTypeEnum.Industrial:
                        buildingTypeAsString = "BUILDING_INDUSTRIAL";
                        break;
                }
            }
            if (editingBuilding is Depot)
            {
                buildingTypeAsString = "BUILDING_DEPOT";
            }

            EventRelay.Dispatch(eventEnum, buildingTypeAsString);
        }

        /// <summary>
        /// A new entity is added to the collection, and a new depot also gets its creation time and
        /// colour code. An existing entity is moved from its recorded starting position and size.
        /// If a moved depot no longer borders any of its route tiles, its line is reverted, removed
        /// from tiles and sectors, and cleared.
        /// </summary>
        private void SaveBuildingToWorld()
        {
            if (isNewEntity)
            {
                BaseSingleton<City>.Instance.EntityCollection.AddNewEntity(editingBuilding);
                var depot = editingBuilding as Depot;
                if (depot != null)
                {
                    depot.SaveData.CreationTime = TimeManager.Instance.CurrentTime;
                    depot.SetColorCodeToUse();
                }
            }
            else
            {
                BaseSingleton<City>.Instance.EntityCollection.MoveEntity(editingBuilding, startingPos, startingWidth, startingLength);
                var depot = editingBuilding as Depot;
                if (depot != null && editingDepotRouteTiles.Count > 0 && !DepotBuildingIsTouchingTransportLines())
                {
                    TransportLineResolutionSystem.RevertTransportLine(depot.TransportLine);
                    BaseSingleton<City>.Instance.EntityCollection.RemoveTransportLineFromTiles(depot.TransportLine);
                    BaseSingleton<City>.Instance.SectorManager.RemoveTransportLineFromSectors(depot.TransportLine);
                    depot.ClearTranportLine();
                }
            }

            if (editingBuilding is RCITBuilding)
            {
                editingBuilding.ClearTint();
            }
        }

        /// <summary>
        /// Chooses the effect from Size, and sizes not listed play nothing. For Size 8, a Length of
        /// 2 plays the 2x4 effect at the given position. Otherwise the same effect plays at the
        /// building's centre, turned 90 degrees about the up axis to match the other orientation.
        /// </summary>
        private void PlayPlacementParticleEffect(CityEntity building, Vector3 position)
        {
            switch (building.Size)
            {
                case 4:
                    {
                        ParticleManager.Play(ParticleType.BuildingPlaced2x2, position);
                        break;
                    }
                case 8:
                    {
                        if (building.Length == 2)
                        {
                            ParticleManager.Play(ParticleType.BuildingPlaced2x4, position);
                        }
                        else
                        {
                            ParticleObject particle = ParticleManager.Play(ParticleType.BuildingPlaced2x4, editingBuilding.CenterWorldPos);
                            particle.transform.Rotate(Vector3.up, 90.0f);
                        }
                        break;
                    }

                case 16:
                    {
                        ParticleManager.Play(ParticleType.BuildingPlaced4x4, position);
                        break;
                    }
                case 36:
                    {
                        ParticleManager.Play(ParticleType.BuildingPlaced6x6, position);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// The building returns to its starting placement before removal. A depot loses its
        /// vehicles, and its line is torn down if route tiles were captured on entry. The card is
        /// refunded and BuildingRemoved is dispatched even though the entity has been removed,
        /// because the reference is still held here.
        /// </summary>
        private void DeleteBuilding()
        {
            ResetMovement();

            var depot = editingBuilding as Depot;
            if (depot != null)
            {
                if (depot.HasVehicles())
                {
                    depot.ClearVehicleList(true);
                }

                if (editingDepotRouteTiles.Count > 0)
                {
                    TransportLineResolutionSystem.RevertTransportLine(depot.TransportLine);
                    BaseSingleton<City>.Instance.EntityCollection.RemoveTransportLineFromTiles(depot.TransportLine);
                    BaseSingleton<City>.Instance.SectorManager.RemoveTransportLineFromSectors(depot.TransportLine);
                    depot.ClearTranportLine();
                    depot.ResetColorCode();
                    BaseSingleton<TransportLineEditor>.Instance.ClearLineRenderers();
                }
            }

            BaseSingleton<City>.Instance.EntityCollection.RemoveEntity(editingBuilding);
            BaseSingleton<City>.Instance.SelectionManager.DeselectEntity();
            BaseSingleton<CardInventoryManager>.Instance.RefundCard(editingBuilding.StaticData.CardData);
            EventRelay.Dispatch(CityEvent.BuildingRemoved, editingBuilding);
        }


        /// <summary>
        /// isDone is set so that ExitMode does not revert a second time. A new entity's GameObject
        /// is destroyed, while an existing one goes back to its starting rotation, position and
        /// ground. The reference is nulled only after the depot check, which still needs it.
        /// </summary>
        private void RevertChanges()
        {
            isDone = true;
            if (isNewEntity)
            {
                UnityEngine.Object.Destroy(editingBuilding.gameObject);
            }
            else
            {
                ResetMovement();
            }

            if (editingBuilding is Depot)
            {
                BaseSingleton<TransportLineEditor>.Instance.ClearDataAndUnselectDepot();
            }

            if (isNewEntity)
            {
                editingBuilding = null;
            }
        }

        /// <summary>
        /// Restores the rotation before the position, so the position is applied using the original
        /// dimensions.
        /// </summary>
        private void ResetMovement()
        {
            editingBuilding.RotateTo(startingRot);
            editingBuilding.SetCityTileCollectionPosition(startingPos, false);
            editingBuilding.SetGround(GroundType.Automatic);
        }

        private void ReturnToOverview()
        {
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
        }

        #region Events

        /// <summary>
        /// Raycasts every collider under the touch point and lifts the building if any hit is its
        /// own collider. Touches elsewhere leave the camera free to move.
        /// </summary>
        private void OnTouch(Vector2 pos)
        {
            var raycastAllFromInput = CameraUtils.RaycastAllFromInput(pos, (UnityEngine.Camera)CityManager.CityCamera);
            for (int i = raycastAllFromInput.Length, j = 0; j < i; j++)
            {
                if (raycastAllFromInput[j] == editingBuilding.EntityCollider)
                {
                    OnBuildingTapped();
                }
            }
        }

        /// <summary>
        /// While the building is lifted, it follows the ground point under the finger at
        /// BuildingMoveHeight. The editing object stays at y 0, and its footprint is refreshed on
        /// every drag step.
        /// </summary>
        private void OnDrag(Vector2 prevPos, Vector2 currentPos)
        {
            if (isTapped)
            {
                var groundPoint = CameraUtils.ScreenToGround(currentPos, (UnityEngine.Camera)CityManager.CityCamera, 0);
                editingBuilding.transform.localPosition = new Vector3(groundPoint.x,
                    CityManager.CitySettings.BuildingMoveHeight, groundPoint.z);
                editingObject.SetPosition(new Vector3(groundPoint.x, 0, groundPoint.z));
                editingObject.UpdateFootprint();
            }
        }

        /// <summary>
        /// Drops the lifted building onto the snapped grid position and aligns the editing object
        /// with it. Depot transport lines are redrawn only when the new spot is valid. Camera
        /// controls come back, and the confirm button is unlocked or locked by the final validity.
        /// </summary>
        private void OnTouchEnd()
        {
            if (isTapped)
            {
                isTapped = false;
                var gridPos = editingBuilding.transform.localPosition.WorldToGrid(editingBuilding.Width, editingBuilding.Length, true);
                editingBuilding.SetCityTileCollectionPosition(gridPos);
                var newWorldPos = gridPos.GridToWorld(editingBuilding.Width, editingBuilding.Length);
                editingObject.SetPosition(newWorldPos, true);
                PlayPlacementParticleEffect(editingBuilding, newWorldPos);

                if (editingBuilding is Depot)
                {
                    if (editingObject.IsValidPlacement())
                    {
                        BaseSingleton<TransportLineEditor>.Instance.DrawTransportLines(true);
                    }
                }

                EventRelay.Dispatch(CameraEvent.EnableCameraControls);
                EventRelay.Dispatch(AudioEvents.BuildingDropped);
                ValidatePlacement();
            }
        }

        /// <summary>
        /// Raises the building by BuildingMoveHeight and disables camera controls, so a drag moves
        /// the building instead of the camera.
        /// </summary>
        private void OnBuildingTapped()
        {
            isTapped = true;
            var tempPos = editingBuilding.transform.position;
            tempPos.y += CityManager.CitySettings.BuildingMoveHeight;
            editingBuilding.transform.position = tempPos;

            EventRelay.Dispatch(CameraEvent.DisableCameraControls);
            EventRelay.Dispatch(AudioEvents.BuildingLifted);
            StartPlacement();
        }

        /// <summary>
        /// The confirm button stays locked while the building is lifted, until OnTouchEnd
        /// revalidates it.
        /// </summary>
        private void StartPlacement()
        {
            EventRelay.Dispatch(InfoPanelEvent.DoChangeConfirmButtonUnlocked, false);
        }
        #endregion

        private void ValidatePlacement()
        {
            EventRelay.Dispatch(InfoPanelEvent.DoChangeConfirmButtonUnlocked, editingObject.IsValidPlacement());
        }
    }
}
