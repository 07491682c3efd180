/*
 * Runs one tutorial sequence, an ordered list of steps, as a ScriptableObject. Each step starts in
 * a coroutine hosted on TutorialManager. The coroutine waits until every element the step
 * highlights is registered, shows the input blocker, waits on a game-specific hook and a short
 * delay, then executes the step. When the step reports completion, the next step in list order
 * runs. After the last step, or on Skip, the completion callback receives the sequence id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evrivik.Core.WindowedTouchBlocker;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class TutorialSequence : ScriptableObject, ITutorialSequence
    {
        /// <summary>
        /// Delay in seconds before each step executes, applied after its elements are ready.
        /// </summary>
        private const float UI_TRANSITION_TIME = 0.31f;

        /// <summary>
        /// Built on first execution from Steps. If a step id appears twice, the later step wins.
        /// </summary>
        protected Dictionary<string, ITutorialStep> tutorialStepMap = new Dictionary<string, ITutorialStep>();

        private ITutorialStep currentStep = null;

        private Coroutine stepCoroutine = null;

        /// <summary>
        /// Id of the most recently completed step. Null means the sequence starts from its first
        /// step.
        /// </summary>
        private string lastStepId = null;

        public virtual Action<string> OnSequenceCompleted { get; set; }

        public virtual string Id { get; set; }

        public virtual List<ITutorialStep> Steps { get; set; }

        public void StartSequence(Action<string> onSequenceCompleted)
        {
            // Resetting both fields lets the same asset run again from the first step. Steps must
            // hold at least one step, since Steps[0] is read.
            lastStepId = null;
            currentStep = null;
            OnSequenceCompleted = onSequenceCompleted;
            ExecuteStep(GetNextExecutableStepId());
        }

        private void ExecuteStep(string stepId)
        {
            // A null id means the last step has completed, so the sequence finishes here.
            if (string.IsNullOrEmpty(stepId))
            {
                OnSequenceCompleted.SafeInvoke(Id);
                return;
            }
            if (tutorialStepMap.Count == 0)
            {
                InitializeStepMap();
            }
            // An id missing from the map runs no step and does not call the completion callback.
            if (tutorialStepMap.ContainsKey(stepId))
            {
                currentStep = tutorialStepMap[stepId];
                // A ScriptableObject cannot host coroutines, so the manager MonoBehaviour runs
                // this one. Skip uses the stored handle to stop it.
                stepCoroutine = TutorialManager.Instance.StartCoroutine(WaitAndExecuteNextStep(currentStep));
            }
        }

        protected virtual void OnStepCompleted(string stepId)
        {
            // Ignores completion reports from any step other than the current one, such as a late
            // callback after Skip has cleared currentStep.
            if (currentStep == null || currentStep.Id != stepId)
            {
                return;
            }
            lastStepId = stepId;
            // The payload uses the local stepId, so it still names the step that just completed
            // after the next step has started.
            ExecuteNextStep();
            Analytics.TutorialPayload payload;
            payload.tutoSequenceID = Id;
            payload.tutoStepID = stepId;
            Core.Events.EventRelay.Dispatch(Common.Events.AnalyticEvents.TutorialStepComplete, payload);
        }

        private void ExecuteNextStep()
        {
            ExecuteStep(GetNextExecutableStepId());
        }

        private IEnumerator WaitAndExecuteNextStep(ITutorialStep tutorialStep)
        {
            WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
            List<string> stepHighlightedElementIds = tutorialStep.ElementHighlightIds;
            // Polls once per frame until every id is registered. Example: ids A and B with only A
            // registered sets the flag false, waits a frame, then checks again. Steps with no ids
            // skip this wait and do not show the blocker.
            if (stepHighlightedElementIds.Count > 0)
            {
                bool highlighElementsVisible = false;
                while (!highlighElementsVisible)
                {
                    highlighElementsVisible = true;
                    foreach (string tutorialElementId in stepHighlightedElementIds)
                    {
                        if (!TutorialManager.Instance.IsHighlightTutorialElementRegistered(tutorialElementId))
                        {
                            highlighElementsVisible = false;
                            break;
                        }
                    }
                    // Yields even after the pass that succeeds, so at least one frame passes after
                    // everything has registered.
                    yield return waitForEndOfFrame;
                }
            }

            if (stepHighlightedElementIds.Count > 0)
            {
                WindowedInputBlocker.Show();
            }

            // The subclass hook runs to completion before the transition delay starts. The base
            // version waits one frame.
            yield return TutorialManager.Instance.StartCoroutine(WaitForGameSpecificStepDelayCondition(tutorialStep));

            yield return new WaitForSeconds(UI_TRANSITION_TIME);
            tutorialStep.Execute(OnStepCompleted);
        }

        /// <summary>
        /// Override to hold a step back until a game-specific condition is met.
        /// </summary>
        protected virtual IEnumerator WaitForGameSpecificStepDelayCondition(ITutorialStep tutorialStep)
        {
            yield return null;
        }

        public void Skip()
        {
            // Stops only the pending coroutine. A step that is already executing is not told, and
            // its later completion is ignored because currentStep is null.
            if (stepCoroutine != null)
            {
                TutorialManager.Instance.StopCoroutine(stepCoroutine);
                stepCoroutine = null;
            }
            currentStep = null;
            OnSequenceCompleted.SafeInvoke(Id);
        }

        /// <summary>
        /// Finds lastStepId in Steps and returns the id that follows it. Example: with Steps [a, b,
        /// c], b gives c, while c or an id not in the list gives null.
        /// </summary>
        private string GetNextExecutableStepId()
        {
            string currentStepId = lastStepId;
            if (string.IsNullOrEmpty(currentStepId))
            {
                return Steps[0].Id;
            }
            else
            {
                for (int currentStepIndex = 0; currentStepIndex < Steps.Count; ++currentStepIndex)
                {
                    if (Steps[currentStepIndex].Id == currentStepId)
                    {
                        if (Steps.Count > currentStepIndex + 1)
                        {
                            return Steps[currentStepIndex + 1].Id;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            return null;
        }

        private void InitializeStepMap()
        {
            if (Steps != null && Steps.Count > 0)
            {
                foreach (ITutorialStep tutorialStep in Steps)
                {
                    tutorialStepMap[tutorialStep.Id] = tutorialStep;
                }
            }
        }

        /// <summary>
        /// Saves this sequence as the last one completed. Available for subclasses to call.
        /// </summary>
        protected void SaveSequenceCompleted()
        {
            TutorialManager.Instance.TutorialSaveComponent.SaveTutorialSequenceCompleted(Id);
        }
    }
}
