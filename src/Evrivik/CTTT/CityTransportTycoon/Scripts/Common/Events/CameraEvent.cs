/*
 * Event identifiers for enabling or disabling camera controls, or limiting them to panning.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum CameraEvent
    {
        EnableCameraControls,
        DisableCameraControls,
        PanOnly
    }
}
