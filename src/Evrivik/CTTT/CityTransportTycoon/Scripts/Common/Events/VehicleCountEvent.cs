/*
 * Event identifier and payload pairing a card id with its available vehicle count.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum VehicleCountEvent
    {
        CountChanged
    }

    public class VehicleCountEventData
    {
        public int cardId;
        public int availableCount;
    }
}
