/*
 * Single event identifier for updating the coin count.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum CoinGenerationEvent
    {
        UpdateCoinCount
    }
}
