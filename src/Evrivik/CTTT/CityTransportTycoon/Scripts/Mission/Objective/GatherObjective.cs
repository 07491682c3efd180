/*
 * Adds the integer payload of wallet coin updates to objective progress, and registers with
 * EventRelay for WalletEvent only between Start and Stop.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective {
    public class GatherObjective : MissionObjective {
        private readonly Type[] relayEventTypes = new[] {
            typeof(WalletEvent)
        };

        public GatherObjective(MissionObjectiveData data) : base(data) { }

        public override void HandleEvent(IComparable gameEvent, object data) {
            if (gameEvent is WalletEvent && (WalletEvent) gameEvent == WalletEvent.WalletUpdatedCoins) {
                // The payload must be a boxed int or the cast throws. Only positive values count,
                // so a payload of 0 or -50 leaves progress unchanged, while 120 raises 30 to 150
                // unless GoalAmount caps it lower.
                int oldAmount = (int) data;
                if (oldAmount > 0) {
                    CurrentAmount += oldAmount;
                }
            }
        }

        public override void Start() {
            base.Start();
            EventRelay.Register(this, relayEventTypes);
        }

        public override void Stop() {
            EventRelay.Unregister(this, relayEventTypes);
            base.Stop();
        }
    }
}
