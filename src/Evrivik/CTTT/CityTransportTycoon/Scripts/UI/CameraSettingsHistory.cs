/*
 * Value type that holds the previous camera settings mode and the pitch and zoom for each mode;
 * copying the struct copies the dictionary references, so both copies share the same tables.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.UI
{
    public struct CameraSettingsHistory
    {
        public CameraSettingsMode previousMode;
        public Dictionary<CameraSettingsMode, float> pitch;
        public Dictionary<CameraSettingsMode, float> zoom;
    }
}
