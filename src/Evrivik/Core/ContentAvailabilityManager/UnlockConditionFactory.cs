/*
 * Subclasses map a reference value, such as the content being registered, to a concrete unlock
 * condition.
 */
namespace Evrivik.Core.ContentAvailabilityManager
{
    public abstract class UnlockConditionFactory
    {
        protected abstract BaseContentUnlockCondition GenerateConditionInstance(object referenceValue);

        public BaseContentUnlockCondition GetUnlockCondition(object referenceValue)
        {
            return GenerateConditionInstance(referenceValue);
        }
    }
}
