/*
 * Event identifiers for mission progress, completion, claiming and skipping.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum MissionEvent
    {
        MissionProgressChanged,
        MissionCompleted,
        MissionClaimed,
        MissionSkipped
    }
}
