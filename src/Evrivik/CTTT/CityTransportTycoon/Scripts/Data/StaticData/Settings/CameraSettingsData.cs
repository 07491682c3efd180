/*
 * Gathers camera tuning: speeds, gesture thresholds, starting pose, and one CameraConstraints set
 * per input mode for phones and another for tablets. LoadSettings copies all of it from two
 * database components. Readers then pick the device set through DefaultConstraints or
 * GetInputModeConstraints, which test ScreenMetrics.IsTablet on each call. Setters for the default
 * zoom, pitch and starting pan limits raise change callbacks so listeners can react to live edits;
 * LoadSettings assigns the backing fields and fires none of them.
 */
using System;
using Evrivik.Core.Database;
using Evrivik.Core.ScreenMetrics;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings
{
    public class CameraSettingsData : IDatabaseData
    {
        //Camera Settings
        [Include]
        public float ZoomSpeed { get;  set; }
        [Include]
        public float CamPitchSpeed { get; set; }
        [Include]
        public float CamPanningSpeed { get; set; }
        [Include]
        public float CamRotationSpeed { get; set; }

        #region Camera State constraints
        /// <summary>
        /// Backing fields for StartingAreaMaxPanX and StartingAreaMaxPanY. Writing through the
        /// properties raises onAreaMaxXChanged or onAreaMaxYChanged; writing here does not.
        /// </summary>
        [Include]
        private float startingAreaMaxPanX;
        [Include]
        private float startingAreaMaxPanY;

        /// <summary>
        /// The thresholds are plain settings with no callbacks; LoadSettings copies them from the
        /// settings component.
        /// </summary>
        [Include] public float ZoomThreshold { get; set; }
        [Include] public float RotatingThreshold { get; set; }
        [Include] public float PitchThreshold { get; set; }
        [Include] public float PanThreshold { get; set; }

        /// <summary>
        /// Phone sets, one per CameraSettingsMode branch in GetInputModeConstraints. Overview and
        /// unknown modes use the default set.
        /// </summary>
        [Include]
        private CameraConstraints defaultConstraints_Phone;

        [Include]
        private CameraConstraints smallBuildingConstraints_Phone;

        [Include]
        private CameraConstraints mediumBuildingConstraints_Phone;

        [Include]
        private CameraConstraints largeBuildingConstraints_Phone;

        [Include]
        private CameraConstraints infrastructureConstraints_Phone;

        [Include]
        private CameraConstraints transportLineConstraints_Phone;

        /// <summary>
        /// Tablet sets mirror the phone sets one to one and are chosen whenever
        /// ScreenMetrics.IsTablet is true.
        /// </summary>
        [Include]
        private CameraConstraints defaultConstraints_Tablet;

        [Include]
        private CameraConstraints smallBuildingConstraints_Tablet;

        [Include]
        private CameraConstraints mediumBuildingConstraints_Tablet;

        [Include]
        private CameraConstraints largeBuildingConstraints_Tablet;

        [Include]
        private CameraConstraints infrastructureConstraints_Tablet;

        [Include]
        private CameraConstraints transportLineConstraints_Tablet;

        /// <summary>
        /// It has no phone or tablet split, and only its zoomIn is exposed, through
        /// SelectedBuildingZoomIn.
        /// </summary>
        [Include]
        private CameraConstraints buildingSelected;

        /// <summary>
        /// The heatmap constraints are public and shared by both device types.
        /// </summary>
        [Include]
        public CameraConstraints HeatmapConstraints { get; set; }

        /// <summary>
        /// Evaluated on every read, so it follows ScreenMetrics.IsTablet at the time of the call
        /// rather than at load time.
        /// </summary>
        public CameraConstraints DefaultConstraints => ScreenMetrics.IsTablet ? defaultConstraints_Tablet : defaultConstraints_Phone;

        [Include]
        public float CameraStartingPosX { get; set; }
        [Include]
        public float CameraStartingPosY { get; set; }
        [Include]
        public float CameraStartingZoom { get; set; }
        [Include]
        public float CameraStartingPitch { get; set; }
        [Include]
        public int ExtendedAreaUnlockLevel { get; set; }

        /// <summary>
        /// Callbacks are excluded from serialization. Each one is shared by the phone and tablet
        /// setters of the same value, so onZoomInChanged fires for both ZoomInSetting and
        /// ZoomInSettingTablet, and a listener must read the current set to see what changed.
        /// </summary>
        [Exclude]
        public Action onZoomInChanged;

        [Exclude]
        public Action onZoomOutChanged;

        [Exclude]
        public Action onMinPitchChanged;

        [Exclude]
        public Action onMaxPitchChanged;

        [Exclude]
        public Action onAreaMaxXChanged;

        [Exclude]
        public Action onAreaMaxYChanged;

        /// <summary>
        /// Reads and writes the phone default set whatever the device. On a tablet,
        /// DefaultConstraints returns the tablet set instead, which ZoomInSettingTablet edits.
        /// </summary>
        public float ZoomInSetting
        {
            get
            {
                return defaultConstraints_Phone.zoomIn;
            }
            set
            {
                defaultConstraints_Phone.zoomIn = value;
                // The value is stored before the callback runs, so a listener that reads
                // ZoomInSetting sees the new value.
                onZoomInChanged.SafeInvoke();
            }
        }

        public float ZoomOutSetting
        {
            get
            {
                return defaultConstraints_Phone.zoomOut;
            }
            set
            {
                defaultConstraints_Phone.zoomOut = value;
                onZoomOutChanged.SafeInvoke();
            }
        }

        public float MinPitchSetting
        {
            get
            {
                return defaultConstraints_Phone.minPitch;
            }
            set
            {
                defaultConstraints_Phone.minPitch = value;
                onMinPitchChanged.SafeInvoke();
            }
        }

        public float MaxPitchSetting
        {
            get
            {
                return defaultConstraints_Phone.maxPitch;
            }
            set
            {
                defaultConstraints_Phone.maxPitch = value;
                onMaxPitchChanged.SafeInvoke();
            }
        }

        /// <summary>
        /// Tablet twin of ZoomInSetting: it edits the tablet default set and raises the same
        /// onZoomInChanged callback.
        /// </summary>
        public float ZoomInSettingTablet
        {
            get
            {
                return defaultConstraints_Tablet.zoomIn;
            }
            set
            {
                defaultConstraints_Tablet.zoomIn = value;
                onZoomInChanged.SafeInvoke();
            }
        }

        public float ZoomOutSettingTablet
        {
            get
            {
                return defaultConstraints_Tablet.zoomOut;
            }
            set
            {
                defaultConstraints_Tablet.zoomOut = value;
                onZoomOutChanged.SafeInvoke();
            }
        }

        public float MinPitchSettingTablet
        {
            get
            {
                return defaultConstraints_Tablet.minPitch;
            }
            set
            {
                defaultConstraints_Tablet.minPitch = value;
                onMinPitchChanged.SafeInvoke();
            }
        }

        public float MaxPitchSettingTablet
        {
            get
            {
                return defaultConstraints_Tablet.maxPitch;
            }
            set
            {
                defaultConstraints_Tablet.maxPitch = value;
                onMaxPitchChanged.SafeInvoke();
            }
        }

        /// <summary>
        /// Setting this raises onAreaMaxXChanged; LoadSettings writes startingAreaMaxPanX directly
        /// and raises nothing.
        /// </summary>
        public float StartingAreaMaxPanX
        {
            get
            {
                return startingAreaMaxPanX;
            }
            set
            {
                startingAreaMaxPanX = value;
                onAreaMaxXChanged.SafeInvoke();
            }
        }

        public float StartingAreaMaxPanY
        {
            get
            {
                return startingAreaMaxPanY;
            }
            set
            {
                startingAreaMaxPanY = value;
                onAreaMaxYChanged.SafeInvoke();
            }
        }

        /// <summary>
        /// Reads zoomIn from buildingSelected, so it reflects whatever LoadSettings last assigned
        /// there.
        /// </summary>
        public float SelectedBuildingZoomIn => buildingSelected.zoomIn;

        /// <summary>
        /// Maps an input mode to its constraint set, testing ScreenMetrics.IsTablet on each call.
        /// For example, MediumBuilding returns mediumBuildingConstraints_Tablet on a tablet and
        /// mediumBuildingConstraints_Phone on a phone. Overview and any mode not listed fall to the
        /// default set, the same one DefaultConstraints returns.
        /// </summary>
        public CameraConstraints GetInputModeConstraints(CameraSettingsMode mode)
        {
            switch (mode)
            {
                case CameraSettingsMode.SmallBuilding:
                    {
                        return ScreenMetrics.IsTablet ? smallBuildingConstraints_Tablet : smallBuildingConstraints_Phone;
                    }
                case CameraSettingsMode.MediumBuilding:
                    {
                        return ScreenMetrics.IsTablet ? mediumBuildingConstraints_Tablet : mediumBuildingConstraints_Phone;
                    }
                case CameraSettingsMode.LargeBuilding:
                    {
                        return ScreenMetrics.IsTablet ? largeBuildingConstraints_Tablet : largeBuildingConstraints_Phone;
                    }
                case CameraSettingsMode.Infrastructure:
                    {
                        return ScreenMetrics.IsTablet ? infrastructureConstraints_Tablet : infrastructureConstraints_Phone;
                    }
                case CameraSettingsMode.TransportLine:
                    {
                        return ScreenMetrics.IsTablet ? transportLineConstraints_Tablet : transportLineConstraints_Phone;
                    }
                case CameraSettingsMode.Overview:
                default:
                    {
                        return ScreenMetrics.IsTablet ? defaultConstraints_Tablet : defaultConstraints_Phone;
                    }
            }
        }

        #endregion

        #region Load Settings

        /// <summary>
        /// Fills every constraint field by looking up keys in constraints.TypedData that match the
        /// field names, then copies the scalar settings from cameraSettings.TypedData. The loaded
        /// values replace whatever the fields held before, and no change callbacks are raised, so
        /// listeners are not told about a reload.
        /// </summary>
        public void LoadSettings(CameraConstraintDatabaseComponent constraints, CameraSettingsDatabaseComponent cameraSettings)
        {
            defaultConstraints_Phone = constraints.TypedData["defaultConstraints_Phone"];
            smallBuildingConstraints_Phone = constraints.TypedData["smallBuildingConstraints_Phone"];
            mediumBuildingConstraints_Phone = constraints.TypedData["mediumBuildingConstraints_Phone"];
            largeBuildingConstraints_Phone = constraints.TypedData["largeBuildingConstraints_Phone"];
            infrastructureConstraints_Phone = constraints.TypedData["infrastructureConstraints_Phone"];
            transportLineConstraints_Phone = constraints.TypedData["transportLineConstraints_Phone"];

            defaultConstraints_Tablet = constraints.TypedData["defaultConstraints_Tablet"];
            smallBuildingConstraints_Tablet = constraints.TypedData["smallBuildingConstraints_Tablet"];
            mediumBuildingConstraints_Tablet = constraints.TypedData["mediumBuildingConstraints_Tablet"];
            largeBuildingConstraints_Tablet = constraints.TypedData["largeBuildingConstraints_Tablet"];
            infrastructureConstraints_Tablet = constraints.TypedData["infrastructureConstraints_Tablet"];
            transportLineConstraints_Tablet = constraints.TypedData["transportLineConstraints_Tablet"];

            // buildingSelected and HeatmapConstraints come from the same component and have one
            // entry each rather than a phone and tablet pair.
            buildingSelected = constraints.TypedData["buildingSelected"];

            HeatmapConstraints = constraints.TypedData["HeatmapConstraints"];

            ZoomSpeed = cameraSettings.TypedData.ZoomSpeed;
            CamPitchSpeed = cameraSettings.TypedData.CamPitchSpeed;
            CamPanningSpeed = cameraSettings.TypedData.CamPanningSpeed;
            CamRotationSpeed = cameraSettings.TypedData.CamRotationSpeed;
            ZoomThreshold = cameraSettings.TypedData.ZoomThreshold;
            RotatingThreshold = cameraSettings.TypedData.RotatingThreshold;
            PitchThreshold = cameraSettings.TypedData.PitchThreshold;
            PanThreshold = cameraSettings.TypedData.PanThreshold;

            // Assigns the backing fields rather than the properties, so onAreaMaxXChanged and
            // onAreaMaxYChanged stay silent during a load.
            startingAreaMaxPanX = cameraSettings.TypedData.StartingAreaMaxPanX;
            startingAreaMaxPanY = cameraSettings.TypedData.StartingAreaMaxPanY;

            CameraStartingPosX = cameraSettings.TypedData.CameraStartingPosX;
            CameraStartingPosY = cameraSettings.TypedData.CameraStartingPosY;
            CameraStartingZoom = cameraSettings.TypedData.CameraStartingZoom;
            CameraStartingPitch = cameraSettings.TypedData.CameraStartingPitch;
            ExtendedAreaUnlockLevel = cameraSettings.TypedData.ExtendedAreaUnlockLevel;
        }
        #endregion
    }
}
