/*
 * Event identifiers for entering the infrastructure menu and its road, camera and pan modes,
 * amount changes and delete confirmations.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum InfrastructureEvent
    {
        InfrastructureMenuEntered,
        PlaceRoadsModeEntered,
        DeleteRoadsModeEntered,
        CameraModeEntered,
        QuickCameraPanModeEntered,
        InfrastructureAmountChanged,
        InfrastructureDeleteBuildingConfirmation
    }
}
