/*
 * Heatmap HUD with a close button and five mode buttons. It records the selected mode but draws
 * nothing itself. Each mode button switches between its own mode and overview. Entering a mode
 * opens the default not-implemented dialog. The close button asks the city state to return to
 * overview input. Button listeners are added in OnEnable and removed in OnDisable, so they are
 * active only while the HUD is enabled.
 */
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Debugging;
using Evrivik.Core.L10N;
using Evrivik.Core.Player;
using Evrivik.Core.Events;
using Evrivik.Core.Services;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class HeatmapHUDView : BaseView
    {
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button sectorButton;

        [SerializeField]
        private Button satisfactionButton;

        [SerializeField]
        private Button capacityButton;
        
        [SerializeField]
        private Button trafficButton;

        [SerializeField]
        private Button pollutionButton;

        /// <summary>
        /// The currently selected mode. Only the button handlers change it after Awake.
        /// </summary>
        private DisplayMode displayMode;

        private enum DisplayMode
        {
            overview,
            sector,
            satisfaction,
            capacity,
            traffic,
            pollution
        };

        /// <summary>
        /// Each AddListener here has a matching RemoveListener in OnDisable, so listeners never
        /// pile up across repeated enable cycles.
        /// </summary>
        private void OnEnable()
        {
            closeButton.onClick.AddListener(OnCloseButtonPressed);
            sectorButton.onClick.AddListener(OnSectorButtonPressed);
            satisfactionButton.onClick.AddListener(OnSatisfactionButtonPressed);
            capacityButton.onClick.AddListener(OnCapacityButtonPressed);
            trafficButton.onClick.AddListener(OnTrafficButtonPressed);
            pollutionButton.onClick.AddListener(OnPollutionButtonPressed);
        }

        private void OnDisable()
        {
            closeButton.onClick.RemoveListener(OnCloseButtonPressed);
            sectorButton.onClick.RemoveListener(OnSectorButtonPressed);
            satisfactionButton.onClick.RemoveListener(OnSatisfactionButtonPressed);
            capacityButton.onClick.RemoveListener(OnCapacityButtonPressed);
            trafficButton.onClick.RemoveListener(OnTrafficButtonPressed);
            pollutionButton.onClick.RemoveListener(OnPollutionButtonPressed);
        }

        /// <summary>
        /// This runs once, not on every enable, so the selected mode survives the HUD being
        /// disabled and enabled again.
        /// </summary>
        private void Awake()
        {            
            displayMode = DisplayMode.overview;
        }

        private void OnCloseButtonPressed()
        {
            // Any heatmap mode is left behind, because the city switches back to overview input.
            EventRelay.Dispatch<CityStateEvent>(CityStateEvent.ChangeState, InputModeId.Overview);
        }

        /// <summary>
        /// Toggle example: from overview, the first press selects sector and opens the dialog; a
        /// second press returns to overview without the dialog. Pressing another mode's button
        /// while in sector switches to that mode directly.
        /// </summary>
        private void OnSectorButtonPressed()
        {
            if(displayMode != DisplayMode.sector)
            {
                displayMode = DisplayMode.sector;
                GameDialogView.DisplayFeatureNotImplementedDialogue();
            }
            else
            {
                displayMode = DisplayMode.overview;
            }
        }

        /// <summary>
        /// Same toggle as the sector button, for satisfaction.
        /// </summary>
        private void OnSatisfactionButtonPressed()
        {
            if (displayMode != DisplayMode.satisfaction)
            {
                displayMode = DisplayMode.satisfaction;
                GameDialogView.DisplayFeatureNotImplementedDialogue();
            }
            else
            {
                displayMode = DisplayMode.overview;
            }
        }

        /// <summary>
        /// Same toggle as the sector button, for capacity.
        /// </summary>
        private void OnCapacityButtonPressed()
        {
            if (displayMode != DisplayMode.capacity)
            {
                displayMode = DisplayMode.capacity;
                GameDialogView.DisplayFeatureNotImplementedDialogue();
            }
            else
            {
                displayMode = DisplayMode.overview;
            }
        }

        /// <summary>
        /// Same toggle as the sector button, for traffic.
        /// </summary>
        private void OnTrafficButtonPressed()
        {
            if (displayMode != DisplayMode.traffic)
            {
                displayMode = DisplayMode.traffic;
                GameDialogView.DisplayFeatureNotImplementedDialogue();
            }
            else
            {
                displayMode = DisplayMode.overview;
            }
        }

        /// <summary>
        /// Same toggle as the sector button, for pollution.
        /// </summary>
        private void OnPollutionButtonPressed()
        {
            if (displayMode != DisplayMode.pollution)
            {
                displayMode = DisplayMode.pollution;
                GameDialogView.DisplayFeatureNotImplementedDialogue();
            }
            else
            {
                displayMode = DisplayMode.overview;
            }
        }
    }
}
