/*
 * Lets a designer edit the shared camera settings at runtime through a panel of text fields. Awake
 * copies each current value from CameraSettings, reached through the static import of CityCamera,
 * into its matching field. OnEnable wires each field's onEndEdit to a handler, and OnDisable
 * removes the same pairs, so re-enabling the panel never stacks duplicate listeners. Each handler
 * parses the committed text and writes it straight back to the matching CameraSettings member, so
 * a change takes effect with no apply step, and this class keeps no copy of any value.
 */
using static Evrivik.CTTT.CityTransportTycoon.Scripts.Camera.CityCamera;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.DesignTools 
{
    public class DesignToolsCamera : MonoBehaviour
    {
        /// <summary>
        /// Desktop camera limits, speeds and gesture thresholds; each field pairs with one
        /// CameraSettings member, a pairing set up in SetInitialValue and again in the handler list
        /// below.
        /// </summary>
        [SerializeField] private InputField zoomIn;
        [SerializeField] private InputField zoomOut;
        [SerializeField] private InputField zoomSpeed;
        [SerializeField] private InputField minPitch;
        [SerializeField] private InputField maxPitch;
        [SerializeField] private InputField camPitchSpeed;
        [SerializeField] private InputField camPanSpeed;
        [SerializeField] private InputField camRotSpeed;
        [SerializeField] private InputField zoomThreshold;
        [SerializeField] private InputField rotatingThreshold;
        [SerializeField] private InputField pitchThreshold;
        [SerializeField] private InputField panThreshold;
        /// <summary>
        /// Tablet variants of the zoom and pitch limits, kept separate from the desktop ones above
        /// and always parsed as float.
        /// </summary>
        [Header("Camera (Tablet)")]
        [SerializeField] private InputField zoomInTablet;
        [SerializeField] private InputField zoomOutTablet;
        [SerializeField] private InputField minPitchTablet;
        [SerializeField] private InputField maxPitchTablet;
        /// <summary>
        /// Starting camera pose and pan area; areaUnlockLevel is the only field in this group
        /// parsed as an int.
        /// </summary>
        [Header("Starter Settings")]
        [SerializeField] private InputField startingPosX;
        [SerializeField] private InputField startingPosY;
        [SerializeField] private InputField startingZoom;
        [SerializeField] private InputField startingPitch;
        [SerializeField] private InputField startingAreaMaxX;
        [SerializeField] private InputField startingAreaMaxY;
        [SerializeField] private InputField areaUnlockLevel;


        /// <summary>
        /// Fills the fields once, before OnEnable attaches listeners; assigning text does not raise
        /// onEndEdit, so this never writes values back. Values changed elsewhere after Awake do not
        /// show in the fields until the object is created again.
        /// </summary>
        private void Awake()
        {
            SetInitialValue();
        }

        /// <summary>
        /// Subscribes here so the subscription lifetime matches OnDisable; each AddListener must
        /// have a matching RemoveListener there, or disabling and enabling the panel would run a
        /// handler twice per edit.
        /// </summary>
        private void OnEnable()
        {
            zoomIn.onEndEdit.AddListener(OnZoomInEdit);
            zoomOut.onEndEdit.AddListener(OnZoomOutEdit);
            minPitch.onEndEdit.AddListener(OnMinPitchEdit);
            maxPitch.onEndEdit.AddListener(OnMaxPitchEdit);
            zoomSpeed.onEndEdit.AddListener(OnZoomSpeedEdit);
            camPitchSpeed.onEndEdit.AddListener(OnCamPitchEdit);
            camPanSpeed.onEndEdit.AddListener(OnCamPanEdit);
            camRotSpeed.onEndEdit.AddListener(OnCamRotEdit);
            zoomThreshold.onEndEdit.AddListener(OnZoomThreshold);
            rotatingThreshold.onEndEdit.AddListener(OnRotatingThreshold);
            pitchThreshold.onEndEdit.AddListener(OnPitchThreshold);
            panThreshold.onEndEdit.AddListener(OnPanThreshold);
            zoomInTablet.onEndEdit.AddListener(OnZoomInTabletEdit);
            zoomOutTablet.onEndEdit.AddListener(OnZoomOutTabletEdit);
            minPitchTablet.onEndEdit.AddListener(OnMinPitchTabletEdit);
            maxPitchTablet.onEndEdit.AddListener(OnMaxPitchTabletEdit);
            startingPosX.onEndEdit.AddListener(OnStartingPosX);
            startingPosY.onEndEdit.AddListener(OnStartingPosY);
            startingZoom.onEndEdit.AddListener(OnStartingZoom);
            startingPitch.onEndEdit.AddListener(OnStartingPitch);
            startingAreaMaxX.onEndEdit.AddListener(OnStartingAreaMaxX);
            startingAreaMaxY.onEndEdit.AddListener(OnStartingAreaMaxY);
            areaUnlockLevel.onEndEdit.AddListener(OnAreaUnlockLevel);
        }

        /// <summary>
        /// Mirrors OnEnable pair for pair; removal needs the same method group to match by delegate
        /// equality, which is why the handlers are named methods rather than lambdas.
        /// </summary>
        private void OnDisable()
        {
            zoomIn.onEndEdit.RemoveListener(OnZoomInEdit);
            zoomOut.onEndEdit.RemoveListener(OnZoomOutEdit);
            minPitch.onEndEdit.RemoveListener(OnMinPitchEdit);
            maxPitch.onEndEdit.RemoveListener(OnMaxPitchEdit);
            zoomSpeed.onEndEdit.RemoveListener(OnZoomSpeedEdit);
            camPitchSpeed.onEndEdit.RemoveListener(OnCamPitchEdit);
            camPanSpeed.onEndEdit.RemoveListener(OnCamPanEdit);
            camRotSpeed.onEndEdit.RemoveListener(OnCamRotEdit);
            zoomThreshold.onEndEdit.RemoveListener(OnZoomThreshold);
            rotatingThreshold.onEndEdit.RemoveListener(OnRotatingThreshold);
            pitchThreshold.onEndEdit.RemoveListener(OnPitchThreshold);
            panThreshold.onEndEdit.RemoveListener(OnPanThreshold);
            zoomInTablet.onEndEdit.RemoveListener(OnZoomInTabletEdit);
            zoomOutTablet.onEndEdit.RemoveListener(OnZoomOutTabletEdit);
            minPitchTablet.onEndEdit.RemoveListener(OnMinPitchTabletEdit);
            maxPitchTablet.onEndEdit.RemoveListener(OnMaxPitchTabletEdit);
            startingPosX.onEndEdit.RemoveListener(OnStartingPosX);
            startingPosY.onEndEdit.RemoveListener(OnStartingPosY);
            startingZoom.onEndEdit.RemoveListener(OnStartingZoom);
            startingPitch.onEndEdit.RemoveListener(OnStartingPitch);
            startingAreaMaxX.onEndEdit.RemoveListener(OnStartingAreaMaxX);
            startingAreaMaxY.onEndEdit.RemoveListener(OnStartingAreaMaxY);
            areaUnlockLevel.onEndEdit.RemoveListener(OnAreaUnlockLevel);
        }

        /// <summary>
        /// Uses default ToString, which formats with the current culture, as do int.Parse and
        /// float.Parse in the handlers, so a shown value such as 0.5 parses back under the same
        /// culture settings.
        /// </summary>
        private void SetInitialValue()
        {
            zoomIn.text = CameraSettings.ZoomInSetting.ToString();
            zoomOut.text = CameraSettings.ZoomOutSetting.ToString();
            minPitch.text = CameraSettings.MinPitchSetting.ToString();
            maxPitch.text = CameraSettings.MaxPitchSetting.ToString();
            zoomSpeed.text = CameraSettings.ZoomSpeed.ToString();
            camPitchSpeed.text = CameraSettings.CamPitchSpeed.ToString();
            camPanSpeed.text = CameraSettings.CamPanningSpeed.ToString();
            camRotSpeed.text = CameraSettings.CamRotationSpeed.ToString();
            zoomThreshold.text = CameraSettings.ZoomThreshold.ToString();
            rotatingThreshold.text = CameraSettings.RotatingThreshold.ToString();
            pitchThreshold.text = CameraSettings.PitchThreshold.ToString();
            panThreshold.text = CameraSettings.PanThreshold.ToString();
            zoomInTablet.text = CameraSettings.ZoomInSettingTablet.ToString();
            zoomOutTablet.text = CameraSettings.ZoomOutSettingTablet.ToString();
            minPitchTablet.text = CameraSettings.MinPitchSettingTablet.ToString();
            maxPitchTablet.text = CameraSettings.MaxPitchSettingTablet.ToString();
            startingPosX.text = CameraSettings.CameraStartingPosX.ToString();
            startingPosY.text = CameraSettings.CameraStartingPosY.ToString();
            startingZoom.text = CameraSettings.CameraStartingZoom.ToString();
            startingPitch.text = CameraSettings.CameraStartingPitch.ToString();
            startingAreaMaxX.text = CameraSettings.StartingAreaMaxPanX.ToString();
            startingAreaMaxY.text = CameraSettings.StartingAreaMaxPanY.ToString();
            areaUnlockLevel.text = CameraSettings.ExtendedAreaUnlockLevel.ToString();
        }

        /// <summary>
        /// The first five handlers use int.Parse: a committed text such as 12 sets the value, but
        /// 12.5 or an empty field throws FormatException out of the listener, and the setting keeps
        /// its old value.
        /// </summary>
        private void OnZoomInEdit(string arg0)
        {
            CameraSettings.ZoomInSetting = int.Parse(arg0);
        }

        private void OnZoomOutEdit(string arg0)
        {
            CameraSettings.ZoomOutSetting = int.Parse(arg0);
        }

        private void OnMinPitchEdit(string arg0)
        {
            CameraSettings.MinPitchSetting = int.Parse(arg0);
        }

        private void OnMaxPitchEdit(string arg0)
        {
            CameraSettings.MaxPitchSetting = int.Parse(arg0);
        }

        private void OnZoomSpeedEdit(string arg0)
        {
            CameraSettings.ZoomSpeed = int.Parse(arg0);
        }

        /// <summary>
        /// Speeds from here on use float.Parse; a text such as 1.5 gives 1.5f, while non-numeric
        /// text throws FormatException and leaves the setting unchanged.
        /// </summary>
        private void OnCamPanEdit(string arg0)
        {
            CameraSettings.CamPanningSpeed = float.Parse(arg0);
        }

        private void OnCamRotEdit(string arg0)
        {
            CameraSettings.CamRotationSpeed = float.Parse(arg0);
        }

        private void OnCamPitchEdit(string arg0)
        {
            CameraSettings.CamPitchSpeed = float.Parse(arg0);
        }

        /// <summary>
        /// Thresholds, like the speeds, accept fractional values.
        /// </summary>
        private void OnZoomThreshold(string arg0)
        {
            CameraSettings.ZoomThreshold = float.Parse(arg0);
        }

        private void OnRotatingThreshold(string arg0)
        {
            CameraSettings.RotatingThreshold = float.Parse(arg0);
        }

        private void OnPitchThreshold(string arg0)
        {
            CameraSettings.PitchThreshold = float.Parse(arg0);
        }

        private void OnPanThreshold(string arg0)
        {
            CameraSettings.PanThreshold = float.Parse(arg0);
        }

        /// <summary>
        /// Tablet zoom and pitch bounds accept fractions, unlike the desktop zoom and pitch
        /// handlers above, which take whole numbers only.
        /// </summary>
        private void OnZoomInTabletEdit(string arg0)
        {
            CameraSettings.ZoomInSettingTablet = float.Parse(arg0);
        }

        private void OnZoomOutTabletEdit(string arg0)
        {
            CameraSettings.ZoomOutSettingTablet = float.Parse(arg0);
        }

        private void OnMinPitchTabletEdit(string arg0)
        {
            CameraSettings.MinPitchSettingTablet = float.Parse(arg0);
        }

        private void OnMaxPitchTabletEdit(string arg0)
        {
            CameraSettings.MaxPitchSettingTablet = float.Parse(arg0);
        }

        /// <summary>
        /// No code here moves the camera, so editing the starting pose only changes the stored
        /// value.
        /// </summary>
        private void OnStartingPosX(string arg0)
        {
            CameraSettings.CameraStartingPosX = float.Parse(arg0);
        }

        private void OnStartingPosY(string arg0)
        {
            CameraSettings.CameraStartingPosY = float.Parse(arg0);
        }

        private void OnStartingZoom(string arg0)
        {
            CameraSettings.CameraStartingZoom = float.Parse(arg0);
        }
        
        private void OnStartingPitch(string arg0)
        {
            CameraSettings.CameraStartingPitch = float.Parse(arg0);
        }

        /// <summary>
        /// Maximum pan extents of the starting area are written as entered, with no check against
        /// the starting position or each other.
        /// </summary>
        private void OnStartingAreaMaxX(string arg0)
        {
            CameraSettings.StartingAreaMaxPanX = float.Parse(arg0);
        }

        private void OnStartingAreaMaxY(string arg0)
        {
            CameraSettings.StartingAreaMaxPanY = float.Parse(arg0);
        }

        /// <summary>
        /// The unlock level is a whole number: int.Parse rejects text such as 3.0 with
        /// FormatException.
        /// </summary>
        private void OnAreaUnlockLevel(string arg0)
        {
            CameraSettings.ExtendedAreaUnlockLevel = int.Parse(arg0);
        }
    }
}
