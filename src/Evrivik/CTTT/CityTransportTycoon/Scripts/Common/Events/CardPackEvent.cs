/*
 * Event identifiers for acquiring a card, opening a pack, and pack readiness.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum CardPackEvent
    {
        AcquireCard,
        OpenPack,
        HasPackReadyToOpen
    }
}
