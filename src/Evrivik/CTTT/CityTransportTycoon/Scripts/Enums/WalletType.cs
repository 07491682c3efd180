/*
 * Wallet kinds: coin or credit.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum WalletType
    {
        Coin,
        Credit
    }
}
