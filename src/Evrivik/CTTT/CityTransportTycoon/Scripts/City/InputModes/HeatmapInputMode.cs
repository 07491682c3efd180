/*
 * Shows the city as a heatmap by announcing the heatmap state, limiting the camera to panning and
 * animating it to the heatmap constraints. The camera switches to orthographic only once that
 * constraint animation has finished. ExitMode restores camera controls and perspective.
 */
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.Core.InputSystem;
using Evrivik.Core.Singleton;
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
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    public class HeatmapInputMode : BaseInputMode
    {
        private CityCamera cam;

        public HeatmapInputMode(InputModeId modeId) : base(modeId)
        {
            cam = CityManager.CityCamera;
        }


        public override void EnterMode(object data = null)
        {
            EventRelay.Dispatch(CityStateEvent.HeatmapStateEntered);
            EventRelay.Dispatch(CameraEvent.PanOnly);
            CameraConstraints cameraConstraints = CityCamera.CameraSettings.HeatmapConstraints;
            CityManager.CityCamera.ChangeCameraConstraints(cameraConstraints, CameraSettingsMode.None, true);
            cam.onConstraintAnimComplete += OnCameraInPosition;
        }

        public override void ExitMode()
        {
            EventRelay.Dispatch(CameraEvent.EnableCameraControls);

            cam.SetOrthographic(false);
            // Unsubscribing stops a later constraint animation in another mode from switching the
            // camera to orthographic.
            cam.onConstraintAnimComplete -= OnCameraInPosition;
        }

        private void OnCameraInPosition()
        {
            cam.SetOrthographic(true);
        }
    }
}
