using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.UI
{
    /// <summary>
    /// The last pitch and zoom the player left each camera mode with, restored on coming back to it.
    /// </summary>
    public struct CameraSettingsHistory
    {
        public CameraSettingsMode previousMode;
        public Dictionary<CameraSettingsMode, float> pitch;
        public Dictionary<CameraSettingsMode, float> zoom;
    }
}
