/*
 * Saved wallet balances, mapping each WalletType to a long amount. The dictionary starts empty, so
 * a type with no entry has no stored balance.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Wallet
{
	using Evrivik.Core.SaveSystem;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
    using System.Collections.Generic;
    using TinyJSON;

    public class WalletSaveData : ISerializedData
	{
		public WalletSaveData()
		{
            Currencies = new Dictionary<WalletType,long>();
		}

        [Include]
        public Dictionary<WalletType, long> Currencies { get; set; }
    }
	
}
