/*
 * Runs a context-sensitive action bar. UpdateView picks which button groups are visible for a
 * state ID. Button presses go out as InfoPanelEvent dispatches through EventRelay, and relayed
 * events come back into HandleEvent to unlock the confirm button or refresh the route length
 * gauge. Listeners and relay registration are added in OnEnable and removed in OnDisable, so the
 * view reacts only while enabled. Each state method hides every group and then shows its own set,
 * so the layout depends only on the last state applied. Subclasses hook in through the virtual
 * lifecycle methods, UpdateView, ToggleUpgradeButtonVisual and SetToDetailedInfoUI.
 */
using System;
using DG.Tweening;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Panels;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class InfoPanelView : BaseView, IEventObserver
    {
        public const int VIEW_ID = Constants.View.InfopanelView;

        /// <summary>
        /// Payload that UpdateView unboxes; passing any other type to UpdateView throws an
        /// InvalidCastException at that cast.
        /// </summary>
        public struct InfoPanelViewParam
        {
            public string title;
            public InfoPanelViewStateID stateId;
        }

        #region Fields

        #region Panel components

        [Header("Title"), SerializeField]
        protected Text hudTitle;

        /// <summary>
        /// These sprites are not read in this class; RCITInfoPanelView chooses among them for its
        /// upgrade button.
        /// </summary>
        [SerializeField] protected Sprite normalBlueSprite;
        [SerializeField] protected Sprite normalPurpleSprite;
        [SerializeField] protected Sprite normalOrangeSprite;
        [SerializeField] protected Sprite upgradeSprite;
        [SerializeField] protected Sprite maxUpgradeSprite;

        [Header("Gauges"), SerializeField]
        private Slider lengthGaugeSlider;

        [SerializeField]
        private Text lengthGaugeCurrent;

        [SerializeField]
        private Text lengthGaugeMax;

        [Header("Panel Buttons"), SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Button confirmButton;

        [SerializeField]
        protected Button moveButton;

        [SerializeField]
        protected Button infoButton;

        [SerializeField]
        private Button deleteButton;

        [SerializeField]
        private Button rotateButton;

        [SerializeField]
        private ToggleSwitch buildDeleteToggleButton;

        [SerializeField]
        private ToggleButton cameraBuildToggleButton;

        [Header("Other"), SerializeField]
        protected DetailedInfoPanel detailedInfoPanel;

        #endregion Panel components

        /// <summary>
        /// The same array is passed to both Register and Unregister, so the subscribed event types
        /// always match the unsubscribed ones.
        /// </summary>
        private readonly Type[] relayEventTypes = {typeof(InfoPanelEvent), typeof(TransportLineEvent)};

        #endregion Fields

        #region MonoBehaviour Methods

        protected virtual void OnEnable()
        {
            cancelButton.onClick.AddListener(OnCancelPressed);
            confirmButton.onClick.AddListener(OnConfirmPressed);
            moveButton.onClick.AddListener(OnMovePressed);
            infoButton.onClick.AddListener(OnInfoPressed);
            rotateButton.onClick.AddListener(OnRotatePressed);

            // The build/delete callbacks are assigned with "=", which replaces any delegate
            // already set, while the camera toggle below uses "+=", which keeps other subscribers;
            // OnDisable undoes each in the matching style.
            buildDeleteToggleButton.primaryStateEnteredCallBack = OnToggleDeleteToDrawButtonPressed;
            buildDeleteToggleButton.secondaryStateEnteredCallback = OnToggleDrawToDeleteButtonPressed;

            // Both states of the camera toggle go to one handler, so every flip dispatches
            // LineToggleButtonPressed whichever way it turns.
            cameraBuildToggleButton.primaryStateEnteredCallBack += OnToggleCameraBuildPressed;
            cameraBuildToggleButton.secondaryStateEnteredCallback += OnToggleCameraBuildPressed;

            deleteButton.onClick.AddListener(OnDeletePressed);

            EventRelay.Register(this, relayEventTypes);
        }

        protected virtual void OnDisable()
        {
            cancelButton.onClick.RemoveListener(OnCancelPressed);
            confirmButton.onClick.RemoveListener(OnConfirmPressed);
            moveButton.onClick.RemoveListener(OnMovePressed);
            infoButton.onClick.RemoveListener(OnInfoPressed);
            rotateButton.onClick.RemoveListener(OnRotatePressed);

            buildDeleteToggleButton.primaryStateEnteredCallBack = null;
            buildDeleteToggleButton.secondaryStateEnteredCallback = null;

            cameraBuildToggleButton.primaryStateEnteredCallBack -= OnToggleCameraBuildPressed;
            cameraBuildToggleButton.secondaryStateEnteredCallback -= OnToggleCameraBuildPressed;

            deleteButton.onClick.RemoveListener(OnDeletePressed);

            EventRelay.Unregister(this, relayEventTypes);
        }

        #endregion MonoBehaviour Methods

        #region Public Methods

        /// <summary>
        /// The type of data depends on the event: a bool for DoChangeConfirmButtonUnlocked and a
        /// Depot for RedrawActiveLine, and a mismatched payload throws at the cast. Any other enum
        /// value matches no inner case and is ignored.
        /// </summary>
        public virtual void HandleEvent(IComparable gameEvent, object data)
        {
            switch (gameEvent)
            {
                case InfoPanelEvent infoPanelEvent:
                    switch (infoPanelEvent)
                    {
                        case InfoPanelEvent.DoChangeConfirmButtonUnlocked:
                            confirmButton.interactable = (bool)data;
                            break;
                    }

                    break;
                case TransportLineEvent transportLineEvent:
                    switch (transportLineEvent)
                    {
                        case TransportLineEvent.RedrawActiveLine:
                            Depot selectedDepot = (Depot)data;
                            // The gauge labels hold the numbers as text, and TryUpdateLengthSlider
                            // parses them back, so both labels must be written before it runs.
                            // Example: 12 route tiles with MaxLength 40 gives "12", "40" and a
                            // slider value of 0.3.
                            lengthGaugeCurrent.text = selectedDepot.GetAllRouteTiles().Count.ToString();
                            lengthGaugeMax.text = selectedDepot.StaticData.MaxLength.ToString();
                            TryUpdateLengthSlider();
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// The title is written before the state switch, so it updates even when the state ID is
        /// unexpected; in that default case only an error is logged and the previous button layout
        /// stays.
        /// </summary>
        public override void UpdateView(object data)
        {
            InfoPanelViewParam param = (InfoPanelViewParam)data;
            hudTitle.text =  param.title;
            switch (param.stateId)
            {
                case InfoPanelViewStateID.SelectedNonEditable:
                    SetToSelectedNonEditableUI();
                    break;
                case InfoPanelViewStateID.PlaceNewBuilding:
                    SetToPlaceNewBuildingUI();
                    break;
                case InfoPanelViewStateID.EditBuilding:
                    SetToEditBuildingUI();
                    break;
                case InfoPanelViewStateID.PlaceNewTransportLine:
                    SetToPlaceNewTransportLineUI();
                    break;
                case InfoPanelViewStateID.EditTransportLine:
                    SetToEditTransportLineUI();
                    break;
                default:
                    DebugTools.LogError("[InfoPanelView] Unexpected state ID for UpdateView");
                    break;
            }
        }
        #endregion Public Methods

        /// <summary>
        /// Does nothing here; RCITInfoPanelView overrides it and calls it from its OnEnable.
        /// </summary>
        protected virtual void ToggleUpgradeButtonVisual() { }

        #region Button Presses

        private void OnCancelPressed()
        {
            EventRelay.Dispatch(InfoPanelEvent.CancelButtonPressed);
        }

        private void OnConfirmPressed()
        {
            EventRelay.Dispatch(InfoPanelEvent.ConfirmButtonPressed);
        }

        private void OnMovePressed()
        {
            EventRelay.Dispatch(InfoPanelEvent.SelectedMoveButtonPressed);
        }

        /// <summary>
        /// Info is the only button handled locally instead of dispatched; it shows or hides the
        /// detailed panel.
        /// </summary>
        private void OnInfoPressed()
        {
            SetToDetailedInfoUI();
        }

        private void OnRotatePressed()
        {
            EventRelay.Dispatch(InfoPanelEvent.BuildingRotateButtonPressed);
        }

        private void OnDeletePressed()
        {
            EventRelay.Dispatch(InfoPanelEvent.BuildingDeleteButtonPressed);
        }

        private void OnToggleCameraBuildPressed()
        {
            EventRelay.Dispatch(InfoPanelEvent.LineToggleButtonPressed);
        }

        /// <summary>
        /// On the build/delete switch, the secondary state means delete mode and the primary state
        /// means draw mode.
        /// </summary>
        private void OnToggleDrawToDeleteButtonPressed()
        {
            EventRelay.Dispatch(InfoPanelEvent.ToggleToDeleteModeButtonPressed);
        }

        private void OnToggleDeleteToDrawButtonPressed()
        {
            EventRelay.Dispatch(InfoPanelEvent.ToggleToDrawModeButtonPressed);
        }

        #endregion Button Presses

        #region Updating Visuals

        /// <summary>
        /// The "&amp;=" on bools does not short-circuit, so both parses always run. The slider
        /// changes only when both labels parse as integers; otherwise it keeps its previous value.
        /// Example: "7" and "20" give 7 / 20 = 0.35.
        /// </summary>
        private void TryUpdateLengthSlider()
        {
            bool success = true;
            success &= int.TryParse(lengthGaugeCurrent.text, out int currentVal);
            success &= int.TryParse(lengthGaugeMax.text, out int maxVal);

            if (success)
            {
                lengthGaugeSlider.value = (float)currentVal / maxVal;
            }
        }

        #endregion Updating Visuals

        #region Panel UI State Selection

        // This can be used for any state that doesn't differentiate depending on what we are selecting
        private void DisableAllButtonsAndSliders()
        {
            DisableAllButtons();
            DisableAllSliders();
        }

        private void DisableAllSliders()
        {
            // The gauge spans two hierarchy levels, so both the slider's parent and grandparent
            // are toggled to hide or show the whole block.
            Toggle(false, 
                lengthGaugeSlider.transform.parent,
                lengthGaugeSlider.transform.parent.parent);
        }

        private void DisableAllButtons()
        {
            // Each control is toggled through its parent transform, so its wrapper object hides or
            // shows together with the button.
            Toggle(false, 
                buildDeleteToggleButton.transform.parent,
                cameraBuildToggleButton.transform.parent,
                cancelButton.transform.parent,
                confirmButton.transform.parent,
                deleteButton.transform.parent,
                infoButton.transform.parent,
                moveButton.transform.parent,
                rotateButton.transform.parent);
        }

        /// <summary>
        /// Sets the active flag on each transform's GameObject in order; with no transforms passed
        /// it does nothing.
        /// </summary>
        protected static void Toggle(bool setActive, params Transform[] uiTransforms)
        {
            foreach (Transform uiTransform in uiTransforms)
            {
                uiTransform.gameObject.SetActive(setActive);
            }
        }

        // Properly initialize the active components to the active state
        private void SetToSelectedNonEditableUI()
        {
            DisableAllButtonsAndSliders();

            Toggle(true,
                moveButton.transform.parent,
                infoButton.transform.parent);
            detailedInfoPanel.ResetContent();
        }

        private void SetToPlaceNewBuildingUI()
        {
            DisableAllButtonsAndSliders();

            Toggle(true,
                cancelButton.transform.parent,
                confirmButton.transform.parent,
                rotateButton.transform.parent);
        }

        /// <summary>
        /// Identical to the place-new-building layout except that the delete button is also shown.
        /// </summary>
        private void SetToEditBuildingUI()
        {
            DisableAllButtonsAndSliders();

            Toggle(true,
                cancelButton.transform.parent,
                confirmButton.transform.parent,
                deleteButton.transform.parent,
                rotateButton.transform.parent);
        }

        /// <summary>
        /// The new-line and edit-line layouts show the same set, and these are the only two states
        /// where the length gauge is visible.
        /// </summary>
        private void SetToPlaceNewTransportLineUI()
        {
            DisableAllButtonsAndSliders();

            Toggle(true,
                buildDeleteToggleButton.transform.parent,
                cancelButton.transform.parent,
                confirmButton.transform.parent,
                lengthGaugeSlider.transform.parent,
                lengthGaugeSlider.transform.parent.parent);
        }

        private void SetToEditTransportLineUI()
        {
            DisableAllButtonsAndSliders();

            Toggle(true,
                buildDeleteToggleButton.transform.parent,
                cancelButton.transform.parent,
                confirmButton.transform.parent,
                lengthGaugeSlider.transform.parent,
                lengthGaugeSlider.transform.parent.parent);
        }

        /// <summary>
        /// Branches on activeSelf, so repeated info presses alternate between Show and Hide.
        /// </summary>
        protected virtual void SetToDetailedInfoUI()
        {
            if (!detailedInfoPanel.gameObject.activeSelf)
            {
                detailedInfoPanel.Show();
            }
            else
            {
                detailedInfoPanel.Hide();
            }
        }

        #endregion Panel UI State Selection
    }
}
