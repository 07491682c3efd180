/*
 * Event identifiers raised when a card is upgraded or sold.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum CardActionEvent
    {
        CardUpgraded,
        CardSold
    }
}
