/*
 * Shows a depot's current load against its transport line's maximum capacity as a text label
 * floating above the depot and turned to face the camera. Initialize positions the label and fills
 * in the text. While the object is active, it listens on the event relay and refreshes the text on
 * ticket price or capacity events. It re-orients itself only on frames where the camera has moved.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.Core.Events;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City {
    public class DepotInfoBubble : MonoBehaviour, IEventObserver {
        private const string MISSING_TEXT_ERROR = "DepotInfoBubble - Missing Text Component";

        private UnityEngine.Camera cam;
        [SerializeField]
        private Text capacityText;
        private Depot depot;
        /// <summary>
        /// Last camera position seen by Update. It starts at zero, so the first active frame
        /// re-billboards unless the camera sits exactly at the origin.
        /// </summary>
        private Vector3 previousCamPosition = Vector3.zero;

        private int currentCapacity;
        private int maxCapacity;

        private readonly Type[] relayEventTypes = new Type[] {
            typeof(InfoPanelEvent),
            typeof(TransportLineResolutionEvents)
        };

        private void Awake() {
            cam = CityManager.CityCamera;
            // Deactivating here keeps the bubble hidden until Initialize or ShowBubble activates
            // it. Because OnEnable and OnDisable follow the active state, a hidden bubble is
            // unregistered and receives no relay events.
            HideBubble();
        }

        private void OnEnable() {
            EventRelay.Register(this, relayEventTypes);
        }

        private void OnDisable() {
            EventRelay.Unregister(this, relayEventTypes);
        }

        /// <summary>
        /// Billboarding runs only when the camera has moved, but the position is stored every frame
        /// so the next comparison uses the latest value.
        /// </summary>
        private void Update() {
            if (cam.transform.position != previousCamPosition) {
                CameraUtils.RenderAsBillboard(gameObject, WorldConstants.DEPOT_INFOPANEL_SCALE, cam);
            }
            previousCamPosition = cam.transform.position;
        }

        public void Initialize(Depot depot, bool showText = true) {
            this.depot = depot;
            // Placed 20 units above the depot's static height, at the depot's own x and z.
            transform.position = new Vector3(depot.gameObject.transform.position.x, depot.StaticData.Height + 20, depot.gameObject.transform.position.z);

            // Oriented at once so the bubble faces the camera correctly even while it stays hidden
            // and Update does not run.
            CameraUtils.RenderAsBillboard(gameObject, WorldConstants.DEPOT_INFOPANEL_SCALE, cam);
            SetCapacityText();

            if (showText) {
                ShowBubble();
            }
        }

        /// <summary>
        /// Requires Initialize to have set depot first. For example, a load of 12 on a line with
        /// MaxCapacity 40 shows "12 / 40".
        /// </summary>
        public void SetCapacityText() {
            currentCapacity = depot.GetCalculatedLoad();
            maxCapacity = depot.TransportLine.MaxCapacity;
            capacityText.text = string.Format("{0} / {1}", currentCapacity, maxCapacity);
        }

        public void ShowBubble() {
            gameObject.SetActive(true);
        }

        public void HideBubble() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The event data is ignored. A ticket price change and a capacity update both re-read the
        /// load and capacity; any other value of either enum does nothing.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data) {
            if (gameEvent is InfoPanelEvent) {
                switch ((InfoPanelEvent) gameEvent) {
                    case InfoPanelEvent.TicketPriceChanged:
                        SetCapacityText();
                        break;
                    default:
                        break;
                }
            }
            else if (gameEvent is TransportLineResolutionEvents) {
                switch ((TransportLineResolutionEvents) gameEvent) {
                    case TransportLineResolutionEvents.CapacityUpdated:
                        SetCapacityText();
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
