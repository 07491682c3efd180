/*
 * Mission progress states, from not started to completed or failed.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum MissionState
    {
        NotStarted,
        InProgress,
        Completed,
        Failed
    }
}
