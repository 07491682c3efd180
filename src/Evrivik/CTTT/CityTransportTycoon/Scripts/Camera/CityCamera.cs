using Evrivik.Core;
using Evrivik.Core.Attributes;
using Evrivik.Core.Events;
using Evrivik.Core.InputSystem;
using Evrivik.Core.PauseSystem;
using Evrivik.Core.Types;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Camera {
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class CityCamera : MonoBehaviour, IEventObserver {
        private const float CAMERA_LIMIT = 1f;
        private const float TWEEN_TIME = 0.15f;
        private const string SCROLL_WHEEL = "Mouse ScrollWheel";
        private const string CAMERA_SETTINGS_FILENAME = "CameraSettingsData";
        private const string CAMERA_LAST_POSITION_X = "CameraLastPositionX";
        private const string CAMERA_LAST_POSITION_Y = "CameraLastPositionY";
        private const string CAMERA_LAST_ZOOM_DISTANCE = "CameraLastZoomDistance";

        [SerializeField]
        private GameObject cameraTarget;

        [SerializeField]
        [Tooltip("A smoothing factor for panning. Lower number is faster.")]
        private readonly float panningSmoothing = 0.12f;

        public Action onConstraintAnimComplete;

        [Space]
        [Header("Shadows")]
        [SerializeField]
        private float minShadowDistance = 300f;

        [SerializeField]
        private float maxShadowDistance = 500f;

        #region Properties
        public static CameraSettingsData CameraSettings { get => GameDatabase.Instance.CameraSettings; }
        public Action OnCameraPaningCompleted { get; set; }
        #endregion

        // Main Camera Component
        private UnityEngine.Camera camera;
        private CameraSettingsHistory settingsHistory;

        private CameraConstraints activeConstraints;
        private BoundingBox2D boundingBox2D;

        // Tweening
        private Sequence constraintAnimationSequence;
        private Vector3 currentPos;
        private Vector3 cameraVelocity = Vector3.zero;

        private float currentYaw;
        private float currentPitch;
        private float currentZoomDistance;

        private Vector3 panDestination;

        private bool inputAllowed = true;
        private bool isPaused;
        private bool inputEnabled { get { return inputAllowed && !isPaused; } set { inputAllowed = value; } }
        private bool isPanning;
        private bool isRotating;
        private bool isPitching;
        private bool isZooming;
        private bool movementLocked;
        private bool multiTouchGesturesLocked;

        // Cached Multi input
        private float pinchRatio;
        private float pitchChange;
        private float yawChange;

        // Shadows
        private float shadowDifference;
        private float zoomDiff;

        private readonly Type[] relayEventTypes = new Type[] { typeof(CityEvent), typeof(CameraEvent), typeof(CityStateEvent) };

        public void HandleEvent(System.IComparable gameEvent, object data) {
            if (gameEvent is CityStateEvent) {
                switch ((CityStateEvent)gameEvent) {
                    case CityStateEvent.OverviewStateEntered:
                    case CityStateEvent.SelectBuildingStateEntered:
                    case CityStateEvent.TransportLinesStateEntered:
                        inputEnabled = true;
                        break;
                    case CityStateEvent.WorldLockedStateEntered:
                    case CityStateEvent.InfrastructureStateEntered:
                    case CityStateEvent.VehicleStateEntered:
                        inputEnabled = false;
                        break;
                }
            } else if (gameEvent is CameraEvent) {
                switch ((CameraEvent)gameEvent) {
                    case CameraEvent.EnableCameraControls:
                        inputEnabled = true;
                        multiTouchGesturesLocked = false;
                        break;
                    case CameraEvent.DisableCameraControls:
                        inputEnabled = false;
                        multiTouchGesturesLocked = false;
                        break;
                    case CameraEvent.PanOnly:
                        inputEnabled = true;
                        multiTouchGesturesLocked = true;
                        break;
                }
            }
        }

        public static implicit operator UnityEngine.Camera(CityCamera cam) {
            if (cam != null) {
                return cam.camera;
            }

            return null;
        }

        #region Unity Methods

        private void Awake() {
            camera = GetComponent<UnityEngine.Camera>();

            CityManager.CityCamera = this;
        }

        private void Start() {
            shadowDifference = maxShadowDistance - minShadowDistance;

            settingsHistory.previousMode = CameraSettingsMode.None;
            settingsHistory.pitch = new Dictionary<CameraSettingsMode, float>();
            settingsHistory.zoom = new Dictionary<CameraSettingsMode, float>();

            transform.parent = cameraTarget.transform;

            currentPitch = CameraSettings.CameraStartingPitch;
            UpdatePitch();

            if (!PlayerPrefs.HasKey(CAMERA_LAST_POSITION_X) || !PlayerPrefs.HasKey(CAMERA_LAST_POSITION_Y) || !PlayerPrefs.HasKey(CAMERA_LAST_ZOOM_DISTANCE)) {
                currentZoomDistance = CameraSettings.CameraStartingZoom;
                UpdateZoom();

                currentPos = new Vector3(CameraSettings.CameraStartingPosX, 0f, CameraSettings.CameraStartingPosY);
                panDestination = currentPos;
            } else {
                currentZoomDistance = PlayerPrefs.GetFloat(CAMERA_LAST_ZOOM_DISTANCE);
                UpdateZoom();

                currentPos = new Vector3(PlayerPrefs.GetFloat(CAMERA_LAST_POSITION_X), 0f, PlayerPrefs.GetFloat(CAMERA_LAST_POSITION_Y));
                panDestination = currentPos;
            }

            cameraTarget.transform.position = currentPos;

            CameraSettings.onZoomInChanged += OnZoomSettingsChanged;
            CameraSettings.onZoomOutChanged += OnZoomSettingsChanged;
            OnZoomSettingsChanged();

            CameraSettings.onMinPitchChanged += OnPitchSettingsChanged;
            CameraSettings.onMaxPitchChanged += OnPitchSettingsChanged;
            OnPitchSettingsChanged();

            CameraSettings.onAreaMaxXChanged += OnAreaMaxBoundsChanged;
            CameraSettings.onAreaMaxYChanged += OnAreaMaxBoundsChanged;

            InputSystem.onTouch += OnInputTouch;
            InputSystem.onTouchEnd += OnInputTouchEnd;
            InputSystem.onDrag += OnInputDrag;
            InputSystem.onMultiTouch += OnInputMultiTouch;
            InputSystem.onMultiTouchEnd += OnInputMultiTouchEnd;
            InputSystem.onMultiDrag += OnInputMultiDrag;

            PauseSystem.onPause += OnPause;
            PauseSystem.onResume += OnResume;

            EventRelay.Register(this, relayEventTypes);
        }

        private void OnDestroy() {
            CameraSettings.onZoomInChanged -= OnZoomSettingsChanged;
            CameraSettings.onZoomOutChanged -= OnZoomSettingsChanged;

            CameraSettings.onMinPitchChanged -= OnPitchSettingsChanged;
            CameraSettings.onMaxPitchChanged -= OnPitchSettingsChanged;

            CameraSettings.onAreaMaxXChanged -= OnAreaMaxBoundsChanged;
            CameraSettings.onAreaMaxYChanged -= OnAreaMaxBoundsChanged;

            PauseSystem.onPause -= OnPause;
            PauseSystem.onResume -= OnResume;

            EventRelay.Unregister(this, relayEventTypes);

            InputSystem.onMultiDrag -= OnInputMultiDrag;
            InputSystem.onMultiTouchEnd -= OnInputMultiTouchEnd;
            InputSystem.onMultiTouch -= OnInputMultiTouch;
            InputSystem.onDrag -= OnInputDrag;
            InputSystem.onTouchEnd -= OnInputTouchEnd;
            InputSystem.onTouch -= OnInputTouch;

            this.transform.DOKill();
        }

        private void Update() {
            if (!inputEnabled) {
                return;
            }

#if UNITY_EDITOR || UNITY_STANDALONE
            ProcessExtraMouseInput();
#endif
        }

        private void LateUpdate() {
            if (isZooming) {
                UpdateZoom();
            }

            if (isRotating) {
                UpdateRotation();
            }

            if (isPitching) {
                UpdatePitch();
            }

            if (isPanning) {
                UpdatePosition();
            }
        }
        #endregion

        public void SetBoundingBox2D(int worldSize) {
            int boundarySize = ((worldSize >> 1) * 10);
            Vector2 min = new Vector2(-boundarySize, -boundarySize);
            Vector2 max = new Vector2(boundarySize, boundarySize);

            boundingBox2D = new Evrivik.Core.Types.BoundingBox2D(min, max);
        }

        public void LockMovement(bool lockvalue) {
            movementLocked = lockvalue;
        }

        public void ChangeCameraConstraints(CameraConstraints constraints, 
                                                CameraSettingsMode mode = CameraSettingsMode.None, 
                                                    bool alignNorthUp = false) {
            activeConstraints = constraints;

            // Cache positional data first
            if (settingsHistory.previousMode != CameraSettingsMode.None) {
                settingsHistory.pitch[settingsHistory.previousMode] = currentPitch;
                settingsHistory.zoom[settingsHistory.previousMode] = currentZoomDistance;
            }

            settingsHistory.previousMode = mode;

            float targetPitch;
            float targetZoom;

            if (mode != CameraSettingsMode.None && settingsHistory.zoom.ContainsKey(mode)) { // Restore last position
                targetPitch = settingsHistory.pitch[mode];
                targetZoom = settingsHistory.zoom[mode];
            } else { // Clamp position to new constraints
                targetPitch = Mathf.Clamp(currentPitch, activeConstraints.minPitch, activeConstraints.maxPitch);
                targetZoom = Mathf.Clamp(currentZoomDistance, activeConstraints.zoomIn, activeConstraints.zoomOut);
            }

            AdjustCamera(targetPitch, targetZoom, alignNorthUp);
        }

        public void CenterCameraOnObject(GameObject worldObject, 
                                            float targetPitch, 
                                            float targetZoomDistance, 
                                            bool alignNorthUp = false) {
            CenterCameraOnObject(worldObject);

            // Make sure given target zoom distances and pitch values fall into constraints
            targetPitch = Mathf.Clamp(targetPitch, activeConstraints.minPitch, activeConstraints.maxPitch);
            targetZoomDistance = Mathf.Clamp(targetZoomDistance, activeConstraints.zoomIn, activeConstraints.zoomOut);

            // Adjust camera pitch & zoom
            AdjustCamera(targetPitch, targetZoomDistance, alignNorthUp);
        }

        public void CenterCameraOnObject(GameObject worldObject, 
                                            float targetZoomDistance) {
            CenterCameraOnObject(worldObject, currentPitch, targetZoomDistance, false);
        }

        public void CenterCameraOnObject(GameObject worldObject) {
            Vector3 pivot = cameraTarget.transform.position;
            Vector3 target = worldObject.transform.position;
            Vector3 deltaVec = target - pivot;
            deltaVec.y = 0;

            panDestination += deltaVec;
            panDestination = GetPanWithBounds(panDestination);

            isPanning = true;
        }

        public void AdjustCamera(float targetPitch, 
                                    float targetZoomDistance, 
                                        bool alignNorthUp = false) {
            if (currentPitch == targetPitch &&
                currentZoomDistance == targetZoomDistance &&
                    (alignNorthUp == false || currentYaw == 0f)) {
                return;
            }

            SetupTweenAnimation();

            if (currentPitch != targetPitch) {
                constraintAnimationSequence.Insert(0f, DOTween.To(() => currentPitch, x => currentPitch = x, targetPitch, 0.5f)
                    .OnUpdate(() => {
                        cameraTarget.transform.rotation = Quaternion.Euler(currentPitch, currentYaw, 0f);
                    }));
            }

            if (alignNorthUp && currentYaw != 0f) { // Realign towards north
                constraintAnimationSequence.Insert(0f, DOTween.To(() => currentYaw, x => currentYaw = x, 0f, 0.5f)
                    .OnUpdate(() => {
                        cameraTarget.transform.rotation = Quaternion.Euler(currentPitch, currentYaw, 0f);
                    }));
            }

            if (currentZoomDistance != targetZoomDistance) {
                constraintAnimationSequence.Insert(0f, DOTween.To(() => currentZoomDistance, x => currentZoomDistance = x, targetZoomDistance, 0.5f)
                    .OnUpdate(() => {
                        transform.localPosition = new Vector3(0f, 0f, -currentZoomDistance);
                    }));
            }
        }

        public void SetOrthographic(bool isOrthographic) {
            if (isOrthographic) {
                float clipPlaneDist = System.Math.Abs(this.transform.localPosition.z) * this.transform.lossyScale.z;
                float perspFov = camera.fieldOfView * 0.5f;

                float size = clipPlaneDist * (float)Mathf.Tan(perspFov * Mathf.Deg2Rad);
                camera.orthographicSize = size;
            }

            camera.orthographic = isOrthographic;
        }

        private void UpdatePosition() {
            // Stop panning when distance is small enough
            if (Vector3.Distance(currentPos, panDestination) < 0.1f) {
                currentPos = panDestination;
                isPanning = false;
                OnCameraPaningCompleted.SafeInvoke();
            } else {
                Vector3 lerpPosition = Vector3.SmoothDamp(currentPos, panDestination, ref cameraVelocity, panningSmoothing);
                currentPos = lerpPosition;
            }

            SaveCameraPosition();
            cameraTarget.transform.position = currentPos;
        }

        private void SaveCameraPosition() {
            PlayerPrefs.SetFloat(CAMERA_LAST_POSITION_X, currentPos.x);
            PlayerPrefs.SetFloat(CAMERA_LAST_POSITION_Y, currentPos.z);
            PlayerPrefs.Save();
        }

        private void UpdatePanning(Vector2 prevPos, Vector2 currentPos) {
            Vector3 a = CameraUtils.ScreenToGround(prevPos, camera);
            Vector3 b = CameraUtils.ScreenToGround(currentPos, camera);

            Vector3 delta = a - b;

            panDestination += delta * CameraSettings.CamPanningSpeed;

            panDestination = GetPanWithBounds(panDestination);

            isPanning = true;
        }

        private Vector3 GetPanWithBounds(Vector3 destination) {
            destination = boundingBox2D.Clamp(panDestination);

            return destination;
        }

        private void StopPanning() {
            isPanning = false;
            panDestination = currentPos;
            cameraVelocity = Vector3.zero;
        }

        private void UpdateZoom() {
            float zoomAmount = -pinchRatio * CameraSettings.ZoomSpeed;

            ReachLimit(ref currentZoomDistance, ref zoomAmount, activeConstraints.zoomIn, activeConstraints.zoomOut);
            ApplyPastLimitResistance(currentZoomDistance, ref zoomAmount, activeConstraints.zoomIn, activeConstraints.zoomOut);

            currentZoomDistance += zoomAmount;
            
            transform.localPosition = new Vector3(0f, 0f, -currentZoomDistance);
                        
            pinchRatio = 0;

            PlayerPrefs.SetFloat(CAMERA_LAST_ZOOM_DISTANCE, currentZoomDistance);
            PlayerPrefs.Save();

            UpdateShadowDistance();
        }

        private void UpdateShadowDistance() {
            float factor = (currentZoomDistance - activeConstraints.zoomIn) / zoomDiff;
            QualitySettings.shadowDistance = Mathf.Max(minShadowDistance, (shadowDifference * factor) + minShadowDistance);
        }

        private void EndZoom() {
            if (currentZoomDistance < activeConstraints.zoomIn || currentZoomDistance > activeConstraints.zoomOut) {
                if (constraintAnimationSequence == null) {
                    SetupTweenAnimation();
                }

                float targetZoom = currentZoomDistance < activeConstraints.zoomIn ? activeConstraints.zoomIn : activeConstraints.zoomOut;

                constraintAnimationSequence.Insert(0, DOTween.To(() => currentZoomDistance, x => currentZoomDistance = x, targetZoom, 0.5F)
                    .OnUpdate(() => {
                        transform.localPosition = new Vector3(0f, 0f, -currentZoomDistance);
                    }));
            }

            isZooming = false;
        }

        private void UpdateRotation() {
            currentYaw += yawChange;

            if (currentYaw <= -180) {
                currentYaw += 360;
            } else if (currentYaw > 180) {
                currentYaw -= 360;
            }

            cameraTarget.transform.rotation = Quaternion.Euler(currentPitch, currentYaw, 0f);
            yawChange = 0;
        }

        private void UpdatePitch() {
            ReachLimit(ref currentPitch, ref pitchChange, activeConstraints.minPitch, activeConstraints.maxPitch);
            ApplyPastLimitResistance(currentPitch, ref pitchChange, activeConstraints.minPitch, activeConstraints.maxPitch);

            currentPitch += pitchChange;

            cameraTarget.transform.rotation = Quaternion.Euler(currentPitch, currentYaw, 0f);
            pitchChange = 0;
        }

        private void EndPitch() {
            if (currentPitch < activeConstraints.minPitch || currentPitch > activeConstraints.maxPitch) {
                if (constraintAnimationSequence == null) {
                    SetupTweenAnimation();
                }

                float targetPitch = currentPitch < activeConstraints.minPitch ? activeConstraints.minPitch : activeConstraints.maxPitch;

                // Don't change start/end times otherwise it breaks the alignment to north when tweening both
                constraintAnimationSequence.Insert(0, DOTween.To(() => currentPitch, x => currentPitch = x, targetPitch, 0.5f)
                    .OnUpdate(() => {
                        cameraTarget.transform.rotation = Quaternion.Euler(currentPitch, currentYaw, 0f);
                    }));
            }

            isPitching = false;
        }

        // Change current values based on settings
        private void OnZoomSettingsChanged() {
            activeConstraints.zoomOut = CameraSettings.DefaultConstraints.zoomOut;
            activeConstraints.zoomIn = CameraSettings.DefaultConstraints.zoomIn;
            zoomDiff = activeConstraints.zoomOut - activeConstraints.zoomIn;
            UpdateZoom();
        }

        private void OnPitchSettingsChanged() {
            activeConstraints.maxPitch = CameraSettings.DefaultConstraints.maxPitch;
            activeConstraints.minPitch = CameraSettings.DefaultConstraints.minPitch;
            UpdatePitch();
        }

        // Total bounds
        private void OnAreaMaxBoundsChanged() {
            UpdatePanning(currentPos, currentPos);
        }

        #region Input
        private void OnInputTouch(Vector2 touchPos) {
            if (!inputEnabled) {
                return;
            }

            if (isPanning) {
                StopPanning();
            }
        }

        private void OnInputDrag(Vector2 prevPos, Vector2 currentPos) {
            if (!inputEnabled || movementLocked) {
                return;
            }

            UpdatePanning(prevPos, currentPos);
        }

        private void OnInputTouchEnd() {
            if (!inputEnabled) {
                return;
            }

            isRotating = false;
            EndZoom();
            EndPitch();
        }

        private void OnInputMultiTouch(Vector2 firstTouchPos, Vector2 secondTouchPos) {
            if (!inputEnabled || multiTouchGesturesLocked) {
                return;
            }

            if (isPanning) {
                StopPanning();
            }

            isRotating = true;
            isZooming = true;
        }

        private void OnInputMultiTouchEnd() {
            OnInputTouchEnd();
        }

        private void OnInputMultiDrag(Vector2 prevPos, Vector2 currentPos, float pinchRatio, float twistAngle) {
            if (!inputEnabled || movementLocked) {
                return;
            }

            if (multiTouchGesturesLocked) {
                OnInputDrag(prevPos, currentPos);
                return;
            }

            float deltaY = currentPos.y - prevPos.y;

            // Detect sudden movements first
            bool pitchYThresholdReached = Mathf.Abs(deltaY) > CameraSettings.PitchThreshold;
            bool zoomRatioThresholdReached = Mathf.Abs(pinchRatio - this.pinchRatio) > CameraSettings.ZoomThreshold;
            bool rotatingThresholdReached = Mathf.Abs(twistAngle) > CameraSettings.RotatingThreshold;

            // Optimize for pitch movement
            if (pitchYThresholdReached && !zoomRatioThresholdReached && !rotatingThresholdReached) {
                isPitching = true;

                isRotating = false;
                isZooming = false;
            }

            if (isPitching) {
                // if we got other sudden moves cancel pitch and enable other controls
                if (!pitchYThresholdReached && (zoomRatioThresholdReached || rotatingThresholdReached)) {
                    isPitching = false;

                    isRotating = true;
                    isZooming = true;
                } else {
                    pitchChange = deltaY * CameraSettings.CamPitchSpeed;
                }
            }

            if (isRotating) {
                yawChange = twistAngle * CameraSettings.CamRotationSpeed;
            }

            if (isZooming) {
                this.pinchRatio = pinchRatio;
            }
        }
        #endregion

        private void ProcessExtraMouseInput() {
            if (!inputEnabled) {
                return;
            }

            if (Input.GetAxis(SCROLL_WHEEL) != 0) {
                StopPanning();
                isZooming = true;
                pinchRatio = Input.GetAxis(SCROLL_WHEEL);
            }
        }

        private void OnPause() {
            isPaused = true;
        }

        private void OnResume() {
            isPaused = false;
        }

        #region Helpers
        private void ReachLimit(ref float value, ref float delta, float minLimit, float maxLimit) {
            float deltaValue = value + delta;

            if (deltaValue < minLimit) {
                value = Mathf.Min(minLimit, value);
                delta = deltaValue - value;
            } else if (deltaValue > maxLimit) {
                value = Mathf.Max(maxLimit, value);
                delta = deltaValue - value;
            }
        }

        private void ApplyPastLimitResistance(float value, ref float delta, float minLimit, float maxLimit) {
            float deltaValue = value + delta;

            if (deltaValue < minLimit) {
                delta /= 1.0f + Mathf.Pow(deltaValue - minLimit, 2);
            } else if (deltaValue > maxLimit) {
                delta /= 1.0f + Mathf.Pow(deltaValue - maxLimit, 2);
            }
        }

        private void SetupTweenAnimation() {
            if (constraintAnimationSequence != null) {
                constraintAnimationSequence.Kill();
            }

            constraintAnimationSequence = DOTween.Sequence();

            LockMovement(true);
            constraintAnimationSequence.OnComplete(OnTweenFinished).OnKill(() => { constraintAnimationSequence = null; });
        }

        private void OnTweenFinished() {
            LockMovement(false);

            onConstraintAnimComplete?.Invoke();
        }
        #endregion
    }
}
