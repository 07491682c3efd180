/*
 * Keeps one balance per wallet type and treats a type that was never set as zero. UpdateWallet
 * adds a signed amount and then calls the subclass's Save.
 */
using System;
using System.Collections.Generic;

namespace Evrivik.Core.Wallet
{
    public abstract class BaseWallet
    {
        private readonly Dictionary<IComparable, long> balances = new Dictionary<IComparable, long>();

        public long GetBalance(IComparable walletType)
        {
            long balance;
            balances.TryGetValue(walletType, out balance);
            return balance;
        }

        public void SetBalance(IComparable walletType, long balance)
        {
            balances[walletType] = balance;
        }

        public bool CheckSolvency(IComparable walletType, long amount)
        {
            // For example, a balance of 50 covers an amount of 50 but not 51.
            return GetBalance(walletType) >= amount;
        }

        public void UpdateWallet(IComparable walletType, long amount)
        {
            SetBalance(walletType, GetBalance(walletType) + amount);
            Save();
        }

        public abstract void Save();
    }
}
