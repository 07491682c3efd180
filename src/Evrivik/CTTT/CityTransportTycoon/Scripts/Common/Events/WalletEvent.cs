namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum WalletEvent
    {
        Coin,
        SetCoins,
        WalletUpdatedCoins
    }
}
