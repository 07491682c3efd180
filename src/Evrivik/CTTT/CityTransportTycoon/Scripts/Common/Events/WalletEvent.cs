/*
 * Single event identifier raised when the wallet's coin amount updates.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum WalletEvent
    {
        WalletUpdatedCoins
    }
}
