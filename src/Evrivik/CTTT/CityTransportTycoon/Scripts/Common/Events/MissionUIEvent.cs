/*
 * Single event identifier raised when leaving the mission view.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum MissionUIEvent
    {
        ExitedMissionView
    }
}
