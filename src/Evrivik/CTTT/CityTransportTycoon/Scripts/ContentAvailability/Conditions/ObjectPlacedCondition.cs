/*
 * Unlock condition met by placing one specific building. It listens for CityEvent.BuildingPlaced,
 * compares the placed entity's static uid with UnlockValue, and on a match stores that uid as
 * CurrentValue, which makes IsContentAvailable true. Dispose removes the event subscription.
 */
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability.Conditions
{
    public class ObjectPlacedCondition : BaseContentUnlockCondition
    {
        public ObjectPlacedCondition(ILockableContent lockableContent) : base(lockableContent)
        {
            Evrivik.Core.Events.EventRelay.Register(this, typeof(CityEvent));
        }

        public override bool IsContentAvailable
        {
            // Exact equality. CurrentValue is only ever set to a uid equal to UnlockValue, so the
            // content becomes available once the matching building has been placed.
            get { return CurrentValue == UnlockValue; }
        }

        public override void Dispose()
        {
            base.Dispose();
            Evrivik.Core.Events.EventRelay.Unregister(this, typeof(CityEvent));
        }

        public override void HandleEvent(IComparable gameEvent, object data)
        {
            base.HandleEvent(gameEvent, data);

            if (gameEvent is CityEvent && (CityEvent)gameEvent == CityEvent.BuildingPlaced)
            {
                // BuildingPlaced events must carry a CityEntity as their data, or this cast
                // throws.
                var cityEntity = (CityEntity)data;
                // Example: with UnlockValue 42, placing an entity whose uid is 42 sets
                // CurrentValue to 42 and unlocks the content. Placing any other uid changes
                // nothing.
                if (cityEntity.StaticData.uid == UnlockValue)
                {
                    CurrentValue = cityEntity.StaticData.uid;
                }
            }
        }
    }
}
