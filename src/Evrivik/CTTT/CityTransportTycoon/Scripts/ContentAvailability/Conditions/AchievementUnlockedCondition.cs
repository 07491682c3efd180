/*
 * Unlock condition that always reports its content as available, whatever the unlock value, and
 * subscribes to no events.
 */
using Evrivik.Core.ContentAvailabilityManager;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability.Conditions
{
    public class AchievementUnlockedCondition : BaseContentUnlockCondition
    {
        public AchievementUnlockedCondition(ILockableContent lockableContent) : base(lockableContent)
        {

        }

        public override bool IsContentAvailable
        {
            get { return true; }
        }
    }
}
