/*
 * Names the states of infrastructure input: placing or deleting roads and moving the camera.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    public enum InfrastructureInputModeStateId
    {
        PlaceRoads,
        DeleteRoads,
        MoveCamera,
        QuickCameraPan
    }
}
