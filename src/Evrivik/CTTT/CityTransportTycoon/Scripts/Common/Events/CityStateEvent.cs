/*
 * Event identifiers for city states: a request to change state, one notice per state entered,
 * opening the settings or design tools view, and tick time updates.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum CityStateEvent
    {
        ChangeState,
        OverviewStateEntered,
        InfrastructureStateEntered,
        TransportLinesStateEntered,
        BuildingCityStateEntered,
        SelectBuildingStateEntered,
        VehicleStateEntered,
        HeatmapStateEntered,
        WorldLockedStateEntered,
        OpenSettingsView,
        OpenDesignToolsView,
        TickTimeUpdated
    }
}
