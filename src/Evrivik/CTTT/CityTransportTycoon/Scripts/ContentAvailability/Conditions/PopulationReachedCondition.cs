/*
 * Unlock condition based on city population. It registers for CityStatsEvent when constructed and
 * unregisters in Dispose. Each PopulationChanged event refreshes CurrentValue, and the content is
 * available once that value reaches UnlockValue.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.Core.ContentAvailabilityManager;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability.Conditions
{
    public class PopulationReachedCondition : BaseContentUnlockCondition
    {
        public PopulationReachedCondition(ILockableContent lockableContent) : base(lockableContent)
        {
            Evrivik.Core.Events.EventRelay.Register(this, typeof(CityStatsEvent));
        }

        public override bool IsContentAvailable
        {
            // Example: with UnlockValue 200, a population of 199 keeps the content locked and 200
            // unlocks it.
            get { return CurrentValue >= UnlockValue; }
        }

        public override void Dispose()
        {
            base.Dispose();
            Evrivik.Core.Events.EventRelay.Unregister(this, typeof(CityStatsEvent));
        }

        public override void HandleEvent(IComparable gameEvent, object data)
        {
            base.HandleEvent(gameEvent, data);

            if (gameEvent is CityStatsEvent && (CityStatsEvent)gameEvent == CityStatsEvent.PopulationChanged)
            {
                var stats = CityManager.CityStats;
                // The value comes from CityManager.CityStats.TotalPopulation, not from the event
                // data, so the stats must already be updated when the event is raised.
                CurrentValue = stats.TotalPopulation;
            }
        }
    }
}
