/*
 * Unlock condition based on player level. It subscribes to the static PlayerLevel.OnLevelUp event,
 * stores each reported level in CurrentValue and reports the content as available once that level
 * is at least UnlockValue.
 */
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Player;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability.Conditions
{
    public class PlayerLevelReachedCondition : BaseContentUnlockCondition
    {
        /// <summary>
        /// A new condition treats the player as level 1 until the first level-up event arrives.
        /// </summary>
        protected override int DefaultCurrentValue
        {
            get { return 1; }
        }

        public PlayerLevelReachedCondition(ILockableContent lockableContent) : base(lockableContent)
        {
            // This subscribes to a static event, so without the removal in Dispose the event would
            // keep this condition referenced and updating.
            PlayerLevel.OnLevelUp += UpdateLevel;
        }

        public override bool IsContentAvailable
        {
            get { return CurrentValue >= UnlockValue; }
        }

        public override void Dispose()
        {
            base.Dispose();
            PlayerLevel.OnLevelUp -= UpdateLevel;
        }

        private void UpdateLevel(int playerLevel)
        {
            CurrentValue = playerLevel;
        }
    }
}
