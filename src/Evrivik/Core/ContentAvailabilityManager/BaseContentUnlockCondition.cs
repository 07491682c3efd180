/*
 * Tracks a progress counter for one lockable content item and fires OnContentUnlocked when a
 * change to that counter turns the content from unavailable to available. Subclasses decide
 * availability through IsContentAvailable and update CurrentValue, for instance from HandleEvent.
 */
using System;
using Evrivik.Core.Events;

namespace Evrivik.Core.ContentAvailabilityManager
{
    public abstract class BaseContentUnlockCondition : IEventObserver, IDisposable
    {
        public Action<ILockableContent> OnContentUnlocked;

        protected ILockableContent lockableContent;

        /// <summary>
        /// Starts at -1, but the constructor overwrites it with DefaultCurrentValue.
        /// </summary>
        private int currentValue = -1;

        public BaseContentUnlockCondition(ILockableContent lockableContent)
        {
            Data = new UnlockConditionData(lockableContent.contentUnlockCondition, lockableContent.unlockValue);
            this.lockableContent = lockableContent;
            CurrentValue = DefaultCurrentValue;
        }

        protected virtual int DefaultCurrentValue { get { return 0; } }

        public UnlockConditionData Data { get; private set; }

        public int CurrentValue
        {
            get
            {
                return currentValue;
            }

            set
            {
                // Availability before the write is read through the manager, so a stored unlock or
                // the debug bypass already counts as available and no event fires. Content not yet
                // registered also reads as available, so the assignment in the constructor does
                // not fire for new content.
                var prevValue = ContentAvailabilityManager.Instance.IsContentAvailable(lockableContent);

                currentValue = value;

                if (prevValue == false && IsContentAvailable == true)
                {
                    if (OnContentUnlocked != null)
                    {
                        OnContentUnlocked(lockableContent);
                    }
                }
            }
        }

        public int UnlockValue { get { return Data.UnlockValue; } }

        public abstract bool IsContentAvailable { get; }

        public virtual void Dispose()
        {
            OnContentUnlocked = null;
        }

        public virtual void HandleEvent(IComparable gameEvent, object data)
        {

        }
    }
}
