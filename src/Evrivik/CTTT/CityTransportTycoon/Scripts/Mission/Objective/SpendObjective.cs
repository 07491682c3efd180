using System;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
    public class SpendObjective : MissionObjective
    {
        readonly Type[] relayEventTypes = {typeof(WalletEvent)};
        
        
        public SpendObjective(MissionObjectiveData data) : base(data) { }

        public override void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is WalletEvent)
            {
                WalletEvent walletEvent = (WalletEvent) gameEvent;
                if (walletEvent == WalletEvent.WalletUpdatedCoins)
                {
                    // The payload must be a boxed int, or this cast throws.
                    int amount = (int) data;
                    // Only negative coin changes count as spending. Subtracting a negative adds
                    // its size, so a change of -250 raises progress by 250.
                    if (amount < 0)
                    {
                        CurrentAmount -= amount;
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Called when first active, which only happens during initialization or upon playback end. Must reset state.
        /// </summary>
        public override void Start()
        {
            base.Start();
            
            EventRelay.Register(this, relayEventTypes);
        }


        /// <summary>
        /// Called when active and mission reaches termination. Must be agnostic of whether currentAmount < amount. This
        /// method does NOT mean the mission was successfully completed, rather forcibly completed to restore previous
        /// mission's value and begin the next mission.
        /// </summary>
        public override void Stop()
        {
            EventRelay.Unregister(this, relayEventTypes);
            
            base.Stop();
        }


        /// <summary>
        /// Called when the mission playback starts for the first time (not when resuming) this is initialized to the
        /// mission's prerequisite. This means setting it to the wallet's balance, the building's construction value, etc.
        /// </summary>
        protected override void InitializeObjective()
        {
            // The base initialization works from the amount set here, so the balance must be in
            // place before that call.
            InitializeCurrentAmount(Player.Wallet.GetCoinBalance());

            base.InitializeObjective();
            
            InitializeCurrentAmount(0); // Overwrite the prerequisite amount to the given current amount.
        }
    }
}
