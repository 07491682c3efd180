/*
 * Lists the camera setting modes, with None as the zero default.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Camera
{
    public enum CameraSettingsMode
    {
        None,
        Overview,
        Infrastructure,
        TransportLine,
        SmallBuilding,
        MediumBuilding,
        LargeBuilding
    }
}
