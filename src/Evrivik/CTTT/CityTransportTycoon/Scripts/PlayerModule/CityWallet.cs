/*
 * Holds coin and credit balances locally through BaseWallet and mirrors each add and spend to the
 * PlayFab CO and CR virtual currencies. Each change updates the local balance and fires the
 * matching update action first, then sends the PlayFab request. A failed request shows the PlayFab
 * error popup and resets the game. Starting balances and later re-syncs come from
 * CityWalletSaveComponent, which fills SaveData from the PlayFab inventory. The wallet then
 * applies them through SetLoadedBalances.
 */
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using Evrivik.Core.Wallet;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Wallet;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule
{
    public class CityWallet : BaseWallet, ISerializedModule<BaseSaveComponent>
    {
        private CityWalletSaveComponent saveComponent;
        public Action CoinWalletUpdated;
        public Action CreditWalletUpdated;

        public CityWallet()
        {
            // The save component receives OnSynchronizeWalletComplete, so that re-syncs after the
            // first load reapply the server balances here.
            saveComponent = new CityWalletSaveComponent(OnSynchronizeWalletComplete);
        }

        public WalletSaveData SaveData => saveComponent.SaveData as WalletSaveData;
        BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent => saveComponent;
        public void Initialize()
        {
            // Requires SaveData to be non-null. The save component only ensures this when the
            // first inventory fetch held both currencies.
            SetLoadedBalances(SaveData);
        }

        public void Dispose()
        {
            saveComponent.Dispose();
        }

        public int GetCoinBalance()
        {
            return (int)GetBalance(WalletType.Coin);
        }

        public bool CheckCoinSolvency(int amount)
        {
            return CheckSolvency(WalletType.Coin, amount);
        }

        public void AddCoins(int amount, bool playSfx = true, Action<ModifyUserVirtualCurrencyResult> onComplete = null)
        {
            // Zero and negative amounts are ignored. All four add and spend methods apply this
            // guard, so a spend cannot be expressed as a negative add.
            if (amount < 1)
            {
                return;
            }

            // The local balance changes before PlayFab answers, so listeners see the new value at
            // once.
            UpdateCoins(amount);
            // Here onComplete is PlayFab's success callback, so it runs after the server replies.
            // In the other three add and spend methods it runs right after the local update
            // instead.
            BaseSingleton<PlayfabManager>.Instance.AddCurrency(CurrencyType.CO, amount, onComplete, OnModifyCurrencyFailure);
            if (playSfx)
            {
                // Amounts under 1000 play the short sound: 250 coins gives CoinsCollectShort,
                // while 1000 or more gives CoinsCollectLong.
                AudioEvents etCollectEvent = amount < 1000 ? AudioEvents.CoinsCollectShort : AudioEvents.CoinsCollectLong;
                EventRelay.Dispatch(etCollectEvent);
            }
        }

        public void SpendCoins(int amount, Action onComplete = null)
        {
            if (amount < 1)
            {
                return;
            }

            // The local update takes the negated amount, while PlayFab's subtract takes the
            // positive one. Spending 50 applies -50 locally and subtracts 50 remotely.
            UpdateCoins(-amount, onComplete);
            BaseSingleton<PlayfabManager>.Instance.SubtractCurrency(CurrencyType.CO, amount, null, OnModifyCurrencyFailure);
        }

        public void AddCredits(int amount, bool playSfx = true, Action onComplete = null)
        {
            if (amount < 1)
            {
                return;
            }

            UpdateCredit(amount, onComplete);
            BaseSingleton<PlayfabManager>.Instance.AddCurrency(CurrencyType.CR, amount, null, OnModifyCurrencyFailure);
            if (playSfx)
            {
                EventRelay.Dispatch(AudioEvents.CreditsCollect);
            }
        }

        public void SpendCredits(int amount, Action onComplete = null)
        {
            if (amount < 1)
            {
                return;
            }

            UpdateCredit(-amount, onComplete);
            BaseSingleton<PlayfabManager>.Instance.SubtractCurrency(CurrencyType.CR, amount, null, OnModifyCurrencyFailure);
        }

        public int GetCreditBalance()
        {
            return (int)GetBalance(WalletType.Credit);
        }

        public bool CheckCreditSolvency(int amount)
        {
            return CheckSolvency(WalletType.Credit, amount);
        }

        public void ShowNotEnoughCoins()
        {
            GameDialogData notEnoughCoinsDialogData = GameDialogDescriptors.NotEnoughCoinsDescriptor;
            notEnoughCoinsDialogData.acceptButtonCallback += OnNotEnoughCoinsOrCreditsDialog;
            ViewManager.Instance.AddView(-2113874950, notEnoughCoinsDialogData);
        }

        public void ShowNotEnoughCredits()
        {
            GameDialogData notEnoughCreditDialogData = GameDialogDescriptors.NotEnoughCreditDescriptor;
            notEnoughCreditDialogData.acceptButtonCallback += OnNotEnoughCoinsOrCreditsDialog;
            ViewManager.Instance.AddView(-2113874950, notEnoughCreditDialogData);
        }

        public void SynchronizeWallet()
        {
            saveComponent.SynchronizeWallet();
        }

        /// <summary>
        /// Runs when the player accepts either not-enough dialog. It opens a further view and
        /// switches the city state to the WorldLocked input mode.
        /// </summary>
        private void OnNotEnoughCoinsOrCreditsDialog(object data)
        {
            ViewManager.Instance.AddView(-598970618, null);
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.WorldLocked);
        }

        private void OnSynchronizeWalletComplete()
        {
            SetLoadedBalances(SaveData);
        }

        private void OnModifyCurrencyFailure(PlayFabError obj)
        {
            // Every failed currency request from this class lands here.
            BaseSingleton<PlayfabManager>.Instance.ShowPlayFabErrorPopupAndResetGame();
        }

        /// <summary>
        /// Sets each currency found in SaveData.Currencies, then fires both update actions, since a
        /// re-sync can change coins and credits together.
        /// </summary>
        private void SetLoadedBalances(WalletSaveData saveData)
        {
            foreach (KeyValuePair<WalletType, long> wallet in SaveData.Currencies)
            {
                SetBalance(wallet.Key, wallet.Value);
            }

            CoinWalletUpdated.SafeInvoke();
            CreditWalletUpdated.SafeInvoke();
        }

        private void UpdateCredit(int amount, Action onComplete = null)
        {
            UpdateWallet(WalletType.Credit, amount);
            onComplete?.SafeInvoke();
            CreditWalletUpdated.SafeInvoke();
        }

        private void UpdateCoins(int amount, Action onComplete = null)
        {
            UpdateWallet(WalletType.Coin, amount);
            onComplete.SafeInvoke();
            CoinWalletUpdated.SafeInvoke();
            // Only coin changes dispatch WalletUpdatedCoins, carrying the signed delta, for
            // example -50 for a 50-coin spend. Credit changes have no such event.
            EventRelay.Dispatch(WalletEvent.WalletUpdatedCoins, amount);
        }

        public override void Save()
        {
          
        }
    }
}
