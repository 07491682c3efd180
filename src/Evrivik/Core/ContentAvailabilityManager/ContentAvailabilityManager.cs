/*
 * Keeps one unlock condition per registered content item, answers whether content is usable, and
 * persists unlocks through a save component. A factory must be set with SetConditionFactory before
 * RegisterContent, and Initialize must run before registered content is checked or unlocked, since
 * Initialize creates the save component. Registered content is also indexed by condition type and
 * unlock value, so callers can list what a given milestone unlocks. When a condition fires, the
 * unlock is stored and saved, then broadcast as ContentUnlockEvent.ContentUnlocked.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Singleton;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Events;

namespace Evrivik.Core.ContentAvailabilityManager
{
    public class ContentAvailabilityManager : BaseSingleton<ContentAvailabilityManager>, ISerializedModule<BaseSaveComponent>
    {
        /// <summary>
        /// Dictionary key pairing a condition's runtime type with its unlock value; as a struct
        /// with default equality, two keys match when both fields match.
        /// </summary>
        private struct UnlockConditionID
        {
            public Type conditionType;
            public int unlockValue;

            public UnlockConditionID(Type conditionType, int unlockValue)
            {
                this.conditionType = conditionType;
                this.unlockValue = unlockValue;
            }
        }

        private UnlockConditionFactory unlockConditionFactory;

        private Dictionary<ILockableContent, BaseContentUnlockCondition> contentUnlockConditions = new Dictionary<ILockableContent, BaseContentUnlockCondition>();

        private ContentAvailabilitySaveComponent contentAvailabilitySaveComponent;

        private Dictionary<UnlockConditionID, List<ILockableContent>> lockedContentMap = new Dictionary<UnlockConditionID, List<ILockableContent>>();


        public ContentAvailabilityManager()
        { 
            DebugBypassLock = false;
        }

        /// <summary>
        /// When true, IsContentAvailable reports every item available without reading or writing
        /// the save component, and conditions cannot fire their unlock event because the earlier
        /// state always reads as available.
        /// </summary>
        public bool DebugBypassLock { get; set; }

        public bool DebugEnableRoadEditing { get; set; }

        BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent { get { return contentAvailabilitySaveComponent; } }

        public override void Initialize()
        {
            base.Initialize();
            contentAvailabilitySaveComponent = new ContentAvailabilitySaveComponent();
        }

        public override void DestroySingleton()
        {
            if (IsInitialized)
            {
                unlockConditionFactory = null;
                contentAvailabilitySaveComponent.Dispose();
                contentAvailabilitySaveComponent = null;

                // Unsubscribes and disposes every condition before the dictionary is dropped, so
                // the conditions stop calling back into this instance.
                ClearConditionCallbacks();
                contentUnlockConditions.Clear();
                contentUnlockConditions = null;
            }

            base.DestroySingleton();
        }

        public bool IsContentAvailable(ILockableContent content)
        {
            if (DebugBypassLock == true)
            {
                return true;
            }

            // Content with no registered condition counts as unlocked. For registered content, a
            // condition that reports available but is not yet stored is stored here. The stored
            // flag then keeps the content available even if the condition later reports false.
            if (contentUnlockConditions.ContainsKey(content))
            {
                var isUnlocked = contentAvailabilitySaveComponent.IsContentUnlocked(content);
                var isAvailable = contentUnlockConditions[content] == null ? false : contentUnlockConditions[content].IsContentAvailable;
                if (isUnlocked == false && isAvailable == true)
                {
                    contentAvailabilitySaveComponent.UnlockContent(content);
                }

                return isAvailable || isUnlocked;
            }
            else//unlock conditions not defined for this content
            {
                return true;
            }
        }

        public void RegisterContent(ILockableContent contentData)
        {
            if (unlockConditionFactory == null)
            {
                throw new NullReferenceException("[ContentAvailabilityManager] No ConditionFactory defined : call \"Initialize(UnlockConditionFactory factory)\". Cannot Register Content.");
            }

            contentUnlockConditions[contentData] = unlockConditionFactory.GetUnlockCondition(contentData);
            contentUnlockConditions[contentData].OnContentUnlocked += OnContentUnlocked;

            // The key uses the condition's runtime type, not a base type, so
            // GetContentForCondition<T> finds the item only when T is that exact class; for
            // example, a condition with UnlockValue 5 is filed under (its type, 5).
            UnlockConditionID key = new UnlockConditionID(contentUnlockConditions[contentData].GetType(),
                                                          contentUnlockConditions[contentData].UnlockValue);

            if (lockedContentMap.ContainsKey(key) == false)
            {
                lockedContentMap.Add(key, new List<ILockableContent>());
            }
            lockedContentMap[key].Add(contentData);
        }

        public BaseContentUnlockCondition GetUnlockCondition(ILockableContent content)
        {
            BaseContentUnlockCondition condition;
            contentUnlockConditions.TryGetValue(content, out condition);
            return condition;
        }

        public void SetConditionFactory(UnlockConditionFactory unlockConditionFactory)
        {
            this.unlockConditionFactory = unlockConditionFactory;
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by a caller affect the index; returns
        /// null when nothing was registered for that pair.
        /// </summary>
        public List<ILockableContent> GetContentForCondition<T>(int unlockValue) where T : BaseContentUnlockCondition
        {
            var key = new UnlockConditionID(typeof(T), unlockValue);
            if (lockedContentMap.ContainsKey(key))
            {
                return lockedContentMap[key];
            }
            return null;
        }

        /// <summary>
        /// Receives each condition's unlock event and records the unlock before dispatching, so
        /// listeners that query the save component already find the content stored.
        /// </summary>
        private void OnContentUnlocked(ILockableContent content)
        {
            contentAvailabilitySaveComponent.UnlockContent(content);
            contentAvailabilitySaveComponent.UpdateSaveData();
            EventRelay.Dispatch(ContentUnlockEvent.ContentUnlocked, content);
        }

        private void ClearConditionCallbacks()
        {
            foreach(var condition in contentUnlockConditions)
            {
                condition.Value.OnContentUnlocked -= OnContentUnlocked;
                condition.Value.Dispose();
            }
        }
    }
}
