/*
 * A step's life runs through three methods. Execute stores the completion callback, highlights
 * each listed element and subscribes to TutorialStepCompletionEnum events. HandleEvent completes
 * the step when an event matches the configured completion event and id. Skip completes it only if
 * it is skippable. Complete undoes both the subscription and the highlights, then reports the step
 * id to the callback, so Execute should run before any event or skip can finish the step.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    /// <summary>
    /// A tutorial step that highlights its elements and completes when the game dispatches its completion event
    /// (for the given element id, entity type or HUD id; any when empty).
    /// </summary>
    [Serializable]
    public class TutorialStep : ITutorialStep, IEventObserver
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private bool isSkippable;
        [SerializeField]
        private List<string> elementHighlightIds = new List<string>();
        [SerializeField]
        private TutorialStepCompletionEnum completionEvent;
        [SerializeField]
        private string completionId;

        public Action<string> OnStepCompleted { get; set; }
        public string Id { get => id; set => id = value; }
        public bool IsSkippable { get => isSkippable; set => isSkippable = value; }
        public List<string> ElementHighlightIds { get => elementHighlightIds; }

        public void Execute(Action<string> onStepCompleted)
        {
            OnStepCompleted = onStepCompleted;
            elementHighlightIds.ForEach(TutorialManager.Instance.HighlightTutorialElement);
            EventRelay.Register(this, typeof(TutorialStepCompletionEnum));
        }

        public bool Skip()
        {
            // Returns whether the skip happened; a step that is not skippable stays active and
            // keeps its highlights.
            if (isSkippable)
            {
                Complete();
            }
            return isSkippable;
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            // The event data may be a TutorialElement, whose element id is compared, or a plain
            // string. Any other data gives null, which passes only when completionId is empty.
            string dataId = data is TutorialElement element ? element.TutorialElementID : data as string;
            if ((TutorialStepCompletionEnum)gameEvent == completionEvent && (string.IsNullOrEmpty(completionId) || completionId == dataId))
            {
                Complete();
            }
        }

        private void Complete()
        {
            // Unsubscribing first keeps a later matching event from completing the same step a
            // second time.
            EventRelay.Unregister(this, typeof(TutorialStepCompletionEnum));
            elementHighlightIds.ForEach(TutorialManager.Instance.RemoveHighlightForTutorialElement);
            OnStepCompleted.SafeInvoke(id);
        }
    }
}
