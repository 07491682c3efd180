/*
 * Builds the unlock condition object for a piece of lockable content. It reads the content's
 * contentUnlockCondition value, casts it to ContentUnlockConditionEnum and creates the matching
 * condition class, passing the content on to that class's constructor.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability.Conditions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.ContentAvailabilityManager;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability
{
    public class CTTT_UnlockConditionFactory : UnlockConditionFactory
    {
        protected override BaseContentUnlockCondition GenerateConditionInstance(object referenceValue)
        {
            // The reference value must implement ILockableContent, or this cast throws
            // InvalidCastException.
            var value = (ILockableContent)referenceValue;

            // The stored condition is converted to the enum by value. Any number without a case
            // below goes to the default branch.
            switch((ContentUnlockConditionEnum)value.contentUnlockCondition)
            {
                case ContentUnlockConditionEnum.Level:
                    {
                        return new PlayerLevelReachedCondition(value);
                    }
                case ContentUnlockConditionEnum.ObjectPlaced:
                    {
                        return new ObjectPlacedCondition(value);
                    }
                case ContentUnlockConditionEnum.Population:
                    {
                        return new PopulationReachedCondition(value);
                    }
                case ContentUnlockConditionEnum.Popularity:
                    {
                        return new PopularityReachedCondition(value);
                    }
                case ContentUnlockConditionEnum.CompanyValue:
                    {
                        return new CompanyValueReachedCondition(value);
                    }
                case ContentUnlockConditionEnum.Achievement:
                    {
                        return new AchievementUnlockedCondition(value);
                    }
                // Unrecognised condition types produce null, so the caller has to handle content
                // that has no condition object.
                default:
                    {
                        return null;
                    }
            }
        }
    }
}
