/*
 * Event identifiers for a free card pack becoming available and being collected.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum StoreEvent
    {
        FreeCardPackAvailable,
        FreeCardPackCollected
    }
}
