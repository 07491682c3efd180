/*
 * Event identifiers for depot revenue updates and collected coins.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum DepotEvent
    {
        RevenueUpdated,
        CollectedCoins
    }
}
