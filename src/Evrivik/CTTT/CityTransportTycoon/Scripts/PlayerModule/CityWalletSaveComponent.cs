/*
 * Fetches coin and credit balances from the PlayFab inventory for CityWallet. The same fetch
 * serves two roles. The first successful reply, while SaveData is still null, builds the save data
 * and completes the load. Every later reply, started by SynchronizeWallet, overwrites the stored
 * balances and calls the callback the wallet passed in.
 */
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Wallet;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using PlayFab.ClientModels;
using System;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule
{
    public class CityWalletSaveComponent : BaseSaveComponent
    {
        private System.Action synchronizeCallback;

        public CityWalletSaveComponent(System.Action synchronizeCallback)
        {
            this.synchronizeCallback = synchronizeCallback;
        }

        public override string SaveFileName => throw new NotImplementedException();
        public override IComparable SaveType => Enums.SaveType.Wallet;
        protected override Type SaveFileType => typeof(WalletSaveData);

        public override LoadType LoadType => LoadType.Service;

        public override bool LoadFromJSON(string jsonString)
        {
            throw new NotImplementedException();
        }

        public override void UpdateSaveData()
        {
            base.UpdateSaveData();

            if (!IsLoaded)
            {
                return;
            }
        }

        public override void LoadFromService(System.Action callback)
        {
            // The load callback is attached to loadComplete, which the first successful inventory
            // reply fires through InvokeLoadComplete.
            loadComplete += callback;
            SynchronizeWallet();
        }


        public void SynchronizeWallet()
        {
            PlayfabManager.Instance.GetUserInventory(OnGetInventorySuccess, OnServiceLoadFailure);
        }

        private void OnGetInventorySuccess(GetUserInventoryResult result)
        {
            bool wasCoinCurrencyGet = result.VirtualCurrency.TryGetValue(CurrencyType.CO.ToString(), out int coinCurrency);
            bool wasCreditCurrencyGet =
                result.VirtualCurrency.TryGetValue(CurrencyType.CR.ToString(), out int creditCurrency);
            // On the first reply, save data is built only when both CO and CR are present;
            // otherwise SaveData stays null, yet the load is still reported complete. Example: CO
            // 500 and CR 20 give Coin 500 and Credit 20.
            if (SaveData == null)
            {
                if (wasCoinCurrencyGet && wasCreditCurrencyGet)
                {
                    SaveData = new WalletSaveData
                    {
                        Currencies = new System.Collections.Generic.Dictionary<WalletType, long>()
                        {
                            {WalletType.Coin, coinCurrency},
                            {WalletType.Credit, creditCurrency}
                        }
                    };
                }

                InvokeLoadComplete();
            }
            else
            {
                WalletSaveData currentWalletSaveData = SaveData as WalletSaveData;
                // On later syncs, a missing key has already been set to 0 by TryGetValue, so that
                // balance becomes 0.
                currentWalletSaveData.Currencies[WalletType.Coin] = coinCurrency;
                currentWalletSaveData.Currencies[WalletType.Credit] = creditCurrency;
                synchronizeCallback?.SafeInvoke();
            }
        }
    }
}
