/*
 * Counts coin collections from depots. Between Start and Stop it is registered with EventRelay for
 * DepotEvent, and each CollectedCoins event adds one to CurrentAmount whatever the payload or
 * depot. The base setter caps progress at GoalAmount.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective {
    public class CollectFromBuildingObjective : MissionObjective {
        private readonly Type[] relayEventTypes = new[] {
            typeof(DepotEvent)
        };

        public CollectFromBuildingObjective(MissionObjectiveData data) : base(data) { }

        public override void HandleEvent(IComparable gameEvent, object data) {
            if (gameEvent is DepotEvent && (DepotEvent) gameEvent == DepotEvent.CollectedCoins) {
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
