using Evrivik.Core.Database;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Camera {
    /// <summary>
    /// Camera tuning values loaded as database data. TinyJSON skips properties unless they carry
    /// [Include], so every member here needs it, including any member added later, or it will be
    /// silently left out when loaded or saved. The two StartingAreaMaxPan members are fields rather
    /// than properties.
    /// </summary>
    public class GeneralCameraSettings : IDatabaseData {
        #region Properties
        /// <summary>
        /// Camera zoom speed
        /// </summary>
        [Include]
        public float ZoomSpeed { get; set; }

        /// <summary>
        /// Camera pitch speed
        /// </summary>
        [Include]
        public float CamPitchSpeed { get; set; }

        /// <summary>
        /// Camera pan speed
        /// </summary>
        [Include]
        public float CamPanningSpeed { get; set; }

        /// <summary>
        /// Determines camera rotation speed
        /// </summary>
        [Include]
        public float CamRotationSpeed { get; set; }

        /// <summary>
        /// Zoom threshold when pitching
        /// </summary>
        [Include]
        public float ZoomThreshold { get; set; }

        /// <summary>
        /// Rotation threshold when pitching
        /// </summary>
        [Include]
        public float RotatingThreshold { get; set; }        
        
        /// <summary>
        /// Pitch threshold 
        /// </summary>
        [Include]
        public float PitchThreshold { get; set; }

        /// <summary>
        /// Pan threshold, grouped with the other gesture thresholds. Like its neighbours it needs
        /// [Include] to be serialized.
        /// </summary>
        [Include]
        public float PanThreshold { get; set; }

        /// <summary>
        /// Camera starting pos x
        /// </summary>
        [Include]
        public float CameraStartingPosX { get; set; }

        /// <summary>
        /// Camera staring pos y
        /// </summary>
        [Include]
        public float CameraStartingPosY { get; set; }

        /// <summary>
        /// Camera starting zoom distance
        /// </summary>
        [Include]
        public float CameraStartingZoom { get; set; }

        /// <summary>
        /// Camera starting pitch
        /// </summary>
        [Include]
        public float CameraStartingPitch { get; set; }
        #endregion

        /// <summary>
        /// Max pan of the initial map area
        /// </summary>
        [Include]
        public float StartingAreaMaxPanX;

        /// <summary>
        /// Max pan of the initial map area
        /// </summary>
        [Include]
        public float StartingAreaMaxPanY;

        /// <summary>
        /// Player level required to unlock the ability to expand the play area
        /// </summary>
        [Include]
        public int ExtendedAreaUnlockLevel { get; set; }
    }
}
