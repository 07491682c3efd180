/*
 * Counts opened card packs. Registered with EventRelay for CardPackEvent between Start and Stop,
 * it adds one to CurrentAmount for each OpenPack event and ignores other card-pack events such as
 * AcquireCard, so neither the payload nor the pack's contents affect progress.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective {
    public class OpenPackObjective : MissionObjective {
        private readonly Type[] relayEventTypes = new[] {
            typeof(CardPackEvent)
        };

        public OpenPackObjective(MissionObjectiveData data) : base(data) { }

        public override void HandleEvent(IComparable gameEvent, object eventData) {
            if (gameEvent is CardPackEvent && (CardPackEvent) gameEvent == CardPackEvent.OpenPack) {
                CurrentAmount++;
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
