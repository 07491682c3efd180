/*
 * Holds a condition's kind code and its target value; the kind is fixed at construction, while the
 * target can be changed later.
 */
namespace Evrivik.Core.ContentAvailabilityManager
{
    public class UnlockConditionData
    {
        public UnlockConditionData()
        {
            UnlockCondition = 0;
            UnlockValue = 0;
        }

        public UnlockConditionData(int unlockCondition, int unlockValue)
        {
            UnlockCondition = unlockCondition;
            UnlockValue = unlockValue;
        }

        public int UnlockCondition { get; private set; }

        public int UnlockValue { get;set; }
    }
}
