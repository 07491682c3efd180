/*
 * Unlock condition that always reports its content as available and listens for no events.
 */
using Evrivik.Core.ContentAvailabilityManager;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability.Conditions
{
    public class PopularityReachedCondition : BaseContentUnlockCondition
    {
        public PopularityReachedCondition(ILockableContent lockableContent) : base(lockableContent)
        {

        }
        public override bool IsContentAvailable
        {
            get { return true; }
        }
    }
}
