/*
 * Event identifiers requesting a soft game reset or the ending of async operations.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum GameEvent
    {
        DoGameSoftReset,
        DoKillAsyncOperations
    }
}
