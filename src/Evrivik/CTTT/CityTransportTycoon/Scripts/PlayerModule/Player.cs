/*
 * Static access point for the player's wallet and level. Setup constructs both, Initialize then
 * initializes the wallet before the level, and Dispose disposes and clears each one. Initialize
 * needs Setup first, since it calls through both properties.
 */
using Evrivik.Core.Wallet;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule
{
    public static class Player
    {
        public static CityWallet Wallet
        {
            get;
            set;
        }
        public static CityPlayerLevel PlayerLevel
        {
            get;
            set;
        }
        public static void Setup()
        {
            Wallet = new CityWallet();
            PlayerLevel = new CityPlayerLevel();
        }

        public static void Initialize()
        {
            Wallet.Initialize();
            PlayerLevel.Initialize();
        }

        public static void Dispose()
        {
            if (Wallet != null)
            {
                Wallet.Dispose();
                Wallet = null;
            }
            if (PlayerLevel != null)
            {
                PlayerLevel.Dispose();
                PlayerLevel = null;
            }
        }
    }
}
