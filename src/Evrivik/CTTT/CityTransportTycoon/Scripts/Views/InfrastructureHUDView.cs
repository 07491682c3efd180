/*
 * HUD for building infrastructure. The player picks a tool (a road type, rail, erase or camera),
 * and the HUD updates its header and dispatches an InfrastructureEvent that puts the city into the
 * matching placing, deleting or camera mode. The road button follows a small state machine: the
 * first press selects roads, later presses open and close the road-type submenu, and a submenu
 * pick selects that type. The HUD listens on the EventRelay for menu entry, which decides where
 * closing returns to, and for amount changes, which update the current-length label. The
 * maximum-length label is refreshed from InfrastructureStats on each tool change and on level up.
 * OnEnable always re-enters road placement and adds the hints view; OnDisable removes them.
 */
using System.Collections.Generic;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Debugging;
using Evrivik.Core.L10N;
using Evrivik.Core.Player;
using Evrivik.Core.Events;
using Evrivik.Core.Services;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components;
using UnityEngine;
using UnityEngine.UI;

using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class InfrastructureHUDView : BaseView, IEventObserver
    {
        /// <summary>
        /// The same id that GameWarningMessageView uses, so adding it with a string shows that
        /// warning.
        /// </summary>
        private const int WarningMessageViewId = -1367863870;
        private const int DrawingModeHintsViewId = -1373930802;

        [Header("Title")]
        [SerializeField]
        private Text header;

        [Header("Buttons")]
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private SubmenuButton roadButton;

        [SerializeField]
        private Button railButton;

        [SerializeField]
        private GameObject railButtonLock;

        [SerializeField]
        private Button eraseButton;

        [SerializeField]
        private Button cameraButton;

        [Header("Button Textures")]
        [SerializeField]
        private Sprite closeButtonImage;

        [SerializeField]
        private Sprite returnButtonImage;

        [Header("Progress Bar")]
        [SerializeField]
        private Text currentInfrastructureLength;

        [SerializeField]
        private Text maxInfrastructureLength;

        private enum SubmenuState
        {
            Closed,
            RoadSelected,
            RoadOpened
        }

        /// <summary>
        /// Road button state: Closed means another tool (or none) is active, RoadSelected means
        /// road placement with the submenu shut, and RoadOpened means the submenu is expanded.
        /// </summary>
        private SubmenuState state;

        /// <summary>
        /// Last road type picked. Only Awake and submenu picks set it, so it persists across enable
        /// cycles and is reused when roads are reselected.
        /// </summary>
        private InfrastructureType currentRoadType;
        /// <summary>
        /// The type whose stats and length are shown. It follows the road type, or Rail after the
        /// rail button.
        /// </summary>
        private InfrastructureType currentInfrastructureType;
        
        /// <summary>
        /// Input mode that the close button returns to. It is reset to Overview on each enable and
        /// replaced when InfrastructureMenuEntered carries another mode.
        /// </summary>
        private InputModeId exitModeData;

        private readonly System.Type[] relayEventTypes =
        {
            typeof(InfrastructureEvent)
        };

        private RoadSubMenuValidator roadSubMenuValidator = new RoadSubMenuValidator();

        /// <summary>
        /// Gates road submenu entries. parameters[0] must be the pushed sub-button GameObject
        /// carrying a RoadButton. A locked type shows the locked-card warning and is rejected.
        /// </summary>
        private class RoadSubMenuValidator : IValidator
        {
            bool IValidator.IsValid(params object[] parameters)
            {
                if (parameters != null && parameters[0] != null)
                {
                    GameObject toPush = (GameObject)parameters[0];
                    RoadButton roadButton = toPush.GetComponent<RoadButton>();

                    if (BaseSingleton<InfrastructureStats>.Instance.IsInfrastructureAvailable(roadButton.InfType.ConvertToCompositeType()))
                    {
                        return true;
                    }
                    else
                    {
                       ViewManager.Instance.AddView(WarningMessageViewId, BaseSingleton<Localization>.Instance.GetLocalizedString("card__build__error__card_locked"));
                    }
                }
                return false;
            }
        }

        public InfrastructureHUDView()
        {
        }

        public void HandleEvent(System.IComparable gameEvent, object data)
        {
            if (gameEvent is InfrastructureEvent)
            {
                switch ((gameEvent as InfrastructureEvent?).Value)
                {
                    case InfrastructureEvent.InfrastructureMenuEntered:
                        if (data != null && data is InputModeId)
                        {
                            exitModeData = (InputModeId)data;
                            // Shows the close icon when exiting to overview and the return icon
                            // when exiting to any other mode.
                            this.closeButton.GetComponent<Image>().sprite = this.exitModeData == InputModeId.Overview ? this.closeButtonImage : this.returnButtonImage;
                        }
                        break;

                    case InfrastructureEvent.InfrastructureAmountChanged:
                        // The data must be a KeyValuePair of composite type and total length; any
                        // other payload makes this cast throw.
                        KeyValuePair<InfrastructureCompositeType, int> typeAmountPair = (KeyValuePair<InfrastructureCompositeType, int>) data;
                        OnInfrastructureLengthChanged(typeAmountPair.Key, typeAmountPair.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Rail is hidden from the start, and the road type defaults to two lanes before the first
        /// enable.
        /// </summary>
        private void Awake()
        {
            currentRoadType = InfrastructureType.Road2Lane;

            UpdateInfrastructureStats();
            roadButton.Validator = roadSubMenuValidator;
            railButton.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            exitModeData = InputModeId.Overview;
            this.closeButton.GetComponent<Image>().sprite = this.closeButtonImage;

            this.closeButton.onClick.AddListener(OnCloseButtonPressed);
            this.roadButton.onClick.AddListener(OnRoadButtonPressed);
            this.roadButton.OnSubClick.AddListener(OnRoadSubButtonPressed);
            this.railButton.onClick.AddListener(OnRailButtonPressed);
            this.eraseButton.onClick.AddListener(OnEraseButtonPressed);
            this.cameraButton.onClick.AddListener(OnCameraButtonPressed);

            UpdateInfrastructureStats();

            PlayerLevel.OnLevelUp += OnPlayerLevelUp;
            EventRelay.Register(this, relayEventTypes);

            // Forcing Closed first guarantees that the following call takes the first branch,
            // re-entering road placement with the kept road type each time the HUD appears.
            this.state = SubmenuState.Closed;
            OnRoadButtonPressed();
            ViewManager.Instance.AddView(DrawingModeHintsViewId);
        }

        private void OnDisable()
        {
            this.closeButton.onClick.RemoveListener(OnCloseButtonPressed);
            this.roadButton.onClick.RemoveListener(OnRoadButtonPressed);
            this.roadButton.OnSubClick.RemoveListener(OnRoadSubButtonPressed);
            this.railButton.onClick.RemoveListener(OnRailButtonPressed);
            this.eraseButton.onClick.RemoveListener(OnEraseButtonPressed);
            this.cameraButton.onClick.RemoveListener(OnCameraButtonPressed);

            PlayerLevel.OnLevelUp -= OnPlayerLevelUp;
            EventRelay.Unregister(this, relayEventTypes);
            ViewManager.Instance.RemoveView(DrawingModeHintsViewId);
        }

        private void OnCloseButtonPressed()
        {
            EventRelay.Dispatch<CityStateEvent>(CityStateEvent.ChangeState, exitModeData);
        }
        
        /// <summary>
        /// State trace: Closed becomes RoadSelected and enters placement; RoadSelected becomes
        /// RoadOpened and expands the submenu; RoadOpened becomes RoadSelected and collapses it
        /// again. Only the first branch dispatches an event.
        /// </summary>
        private void OnRoadButtonPressed()
        {
            this.header.text = BaseSingleton<Localization>.Instance.GetLocalizedString("infrastructurehud_road");

            if (this.state == SubmenuState.Closed)
            {
                this.state = SubmenuState.RoadSelected;
                currentInfrastructureType = this.currentRoadType;
                UpdateInfrastructureStats();

                EventRelay.Dispatch<InfrastructureEvent>(InfrastructureEvent.PlaceRoadsModeEntered, currentRoadType);
            }
            else if (this.state == SubmenuState.RoadSelected)
            {
                this.state = SubmenuState.RoadOpened;
                this.roadButton.Expand();
            }
            else if (this.state == SubmenuState.RoadOpened)
            {
                this.state = SubmenuState.RoadSelected;
                this.roadButton.Collapse();
            }
        }

        /// <summary>
        /// A pick always leaves the submenu collapsed in RoadSelected and enters placement with the
        /// new type, even if it equals the old one.
        /// </summary>
        private void OnRoadSubButtonPressed(GameObject subButton)
        {
            RoadButton button = subButton.GetComponent<RoadButton>();

            if (button == null)
            {
                DebugTools.LogError("Can't get RoadButton component from road's subButton!");
                return;
            }

            this.state = SubmenuState.RoadSelected;
            this.roadButton.Collapse();

            currentRoadType = button.InfType;
            currentInfrastructureType = currentRoadType;
            UpdateInfrastructureStats();

            EventRelay.Dispatch<InfrastructureEvent>(InfrastructureEvent.PlaceRoadsModeEntered, currentRoadType);
        }

        /// <summary>
        /// A locked rail shows the warning and leaves the current tool and state untouched. When
        /// rail is available, the road state is set to Closed, so the next road press reselects
        /// roads.
        /// </summary>
        private void OnRailButtonPressed()
        {
            if (!BaseSingleton<InfrastructureStats>.Instance.IsInfrastructureAvailable(InfrastructureType.Rail.ConvertToCompositeType()))
            {
                ViewManager.Instance.AddView(WarningMessageViewId, BaseSingleton<Localization>.Instance.GetLocalizedString("card__build__error__card_locked"));
                return;
            }

            this.header.text = BaseSingleton<Localization>.Instance.GetLocalizedString("infrastructurehud_rail");
            this.state = SubmenuState.Closed;
            this.roadButton.Collapse();

            currentInfrastructureType = InfrastructureType.Rail;
            UpdateInfrastructureStats();

            EventRelay.Dispatch<InfrastructureEvent>(InfrastructureEvent.PlaceRoadsModeEntered, InfrastructureType.Rail);
        }

        /// <summary>
        /// Erase and camera change neither currentInfrastructureType nor the length labels, so
        /// these keep showing the last building tool's values.
        /// </summary>
        private void OnEraseButtonPressed()
        {
            this.header.text = BaseSingleton<Localization>.Instance.GetLocalizedString("infrastructurehud_erase");
            this.state = SubmenuState.Closed;
            this.roadButton.Collapse();

            EventRelay.Dispatch<InfrastructureEvent>(InfrastructureEvent.DeleteRoadsModeEntered, null);
        }

        private void OnCameraButtonPressed()
        {
            this.header.text = BaseSingleton<Localization>.Instance.GetLocalizedString("infrastructurehud_camera");
            this.state = SubmenuState.Closed;
            this.roadButton.Collapse();

            EventRelay.Dispatch<InfrastructureEvent>(InfrastructureEvent.CameraModeEntered, null);
        }

        /// <summary>
        /// Only the maximum label is refreshed here. If no stats exist for the type, the previous
        /// text remains.
        /// </summary>
        private void UpdateInfrastructureStats()
        {
            InfrastructureStatsData lengthStats =
            BaseSingleton<InfrastructureStats>.Instance.GetCurrentStats(currentInfrastructureType.ConvertToCompositeType());

            if(lengthStats != null)
            {
                maxInfrastructureLength.text = lengthStats.GetPathLength().ToString();
            }

        }

        /// <summary>
        /// The current-length label changes only through InfrastructureAmountChanged events, so
        /// after a tool switch it keeps its old value until the next event for the new type.
        /// </summary>
        private void UpdateInfrastructureLength(int length)
        {
            this.currentInfrastructureLength.text = length.ToString();
        }

        /// <summary>
        /// A level up can change the available path length, so the maximum is read again.
        /// </summary>
        private void OnPlayerLevelUp(int newLevel)
        {
            UpdateInfrastructureStats();
        }

        /// <summary>
        /// Changes for other types are ignored; for example, a rail total arriving while a road
        /// type is selected leaves the label unchanged.
        /// </summary>
        private void OnInfrastructureLengthChanged(InfrastructureCompositeType infrastructureCompositeType, int totalLength)
        {
            if(infrastructureCompositeType == currentInfrastructureType.ConvertToCompositeType())
            {
                UpdateInfrastructureLength(totalLength);
            }
        }
    }
}
