/*
 * Scene-persistent singleton that drives the tutorial. It owns a runtime copy of the sequence
 * manager and the save component, keeps a registry of tutorial elements by id, and turns highlight
 * requests into touch windows on the shared input blocker. Sequences wait for their elements to
 * appear in this registry before running a step. Resume starts the sequence after the last saved
 * one. When the last sequence ends, the UI locked during the tutorial is unlocked and the
 * completion event fires.
 */
using Evrivik.Core.SaveSystem;
using Evrivik.Core.WindowedTouchBlocker;
using Evrivik.Core.Events;
using System.Collections.Generic;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    /// <summary>
    /// Serializable UnityEvent subclass, so the completion callback can be assigned in the
    /// inspector.
    /// </summary>
    [System.Serializable] public class OnTutorialCompletedEvent : UnityEngine.Events.UnityEvent { }

    public class TutorialManager : MonoBehaviour, ISerializedModule<BaseSaveComponent>
    {
        /// <summary>
        /// Camera that world elements use to project their collider bounds into a touch window. It
        /// must be set before any world element is highlighted.
        /// </summary>
        public UnityEngine.Camera WorldCamera { get; set; }

        private static TutorialManager instance = null;

        [SerializeField]
        private TutorialSequenceManager tutorialSequenceManager = null;
        [SerializeField]
        private BubbleManager bubbleManager = null;

        /// <summary>
        /// Number of elements whose Highlight returned true and that have not been un-highlighted
        /// since. The input blocker is hidden when this count returns to zero.
        /// </summary>
        private int highlightedElementCount = 0;
        /// <summary>
        /// Keyed by TutorialElementID. Registering another element with the same id replaces the
        /// earlier one.
        /// </summary>
        private Dictionary<string, TutorialElement> tutorialElements = new Dictionary<string, TutorialElement>();

        private TutorialSaveComponent tutorialSaveComponent = null;

        /// <summary>
        /// Listed ids are checked when each element registers. They are re-enabled by
        /// EnableUIElementsToDisable once the last sequence ends.
        /// </summary>
        [SerializeField, Tooltip("UI that will be disabled during the whole tutorial session.")]
        private List<string> uiElementIdsToDisable = new List<string>() { "SHOP_BUTTON", "COINS_BUY_BUTTON", "CASH_BUY_BUTTON", "SETTINGS_BUTTON", "CANCEL_BUTTON" };
        /// <summary>
        /// When set, listed elements are unlocked at registration instead of locked, as if the
        /// tutorial were already complete.
        /// </summary>
        [SerializeField]
        private bool skipTutorial = false;

        [SerializeField]
        private OnTutorialCompletedEvent onTutorialCompleted;

        BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent { get => tutorialSaveComponent; }
        public TutorialSaveComponent TutorialSaveComponent { get => tutorialSaveComponent; }

        public OnTutorialCompletedEvent OnTutorialCompleted { get => onTutorialCompleted; set => onTutorialCompleted = value; }
        public static TutorialManager Instance { get => instance; }
        public bool IsTutorialCompleted { get => tutorialSequenceManager.IstutorialCompleted; }
        public TutorialSequenceManager TutorialSequenceManager { get => tutorialSequenceManager; set => tutorialSequenceManager = value; }
        public BubbleManager BubbleManager { get => bubbleManager; set => bubbleManager = value; }

        private void Awake()
        {
            // A second manager destroys itself, so the first instance, which survives scene loads,
            // keeps its sequence progress.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);

            // The sequence manager asset is cloned so that runtime state in its maps and callbacks
            // is not written into the shared ScriptableObject asset.
            tutorialSequenceManager = Instantiate(tutorialSequenceManager);
            // Must exist before sequences run, because the sequence manager reads and writes
            // progress through Instance.TutorialSaveComponent.
            tutorialSaveComponent = new TutorialSaveComponent();
            TutorialManager.instance = this;
        }

        private void OnDestroy()
        {
            // A duplicate destroyed in Awake must not clear the live instance or dispose the live
            // save component.
            if (instance != this)
            {
                return;
            }
            instance = null;
            tutorialSaveComponent.Dispose();
            tutorialSaveComponent = null;
        }

        /// <summary>
        /// Starts the sequence after the last saved one. If none remain and the tutorial is not yet
        /// marked complete, it is saved as complete and OnLastSequenceDone runs at once.
        /// </summary>
        public void Resume()
        {
            this.TutorialSequenceManager.StartNextSequence(OnLastSequenceDone);
        }

        /// <summary>
        /// Requires Resume to have started a sequence. Skipping finishes that sequence, saves it
        /// and moves on to the next.
        /// </summary>
        public void Skip()
        {
            this.TutorialSequenceManager.SkipSequence();
        }

        public void RegisterTutorialElement(TutorialElement tutorialElement)
        {
            // The element is stored before dispatching, so listeners can look it up by id straight
            // away.
            tutorialElements[tutorialElement.TutorialElementID] = tutorialElement;
            EventRelay.Dispatch(TutorialEventEnum.TutorialElementRegistered, tutorialElement);
            // Listed UI is locked or unlocked at the moment each element registers, depending on
            // whether the tutorial is still running.
            if (uiElementIdsToDisable.Contains(tutorialElement.TutorialElementID))
            {
                DisableUIElementsToDisable(tutorialElement);
            }
        }

        public void UnregisterTutorialElement(TutorialElement tutorialElement)
        {
            if (tutorialElements.ContainsKey(tutorialElement.TutorialElementID))
            {
                // The highlight is removed first so that highlightedElementCount and the input
                // blocker stay consistent with the registry.
                RemoveHighlightForTutorialElement(tutorialElement.TutorialElementID);
                tutorialElements.Remove(tutorialElement.TutorialElementID);
                EventRelay.Dispatch(TutorialEventEnum.TutorialElementUnregistered, tutorialElement);
            }
        }

        public TutorialElement GetTutorialElementById(string tutorialElementId)
        {
            // Returns null for unknown ids instead of throwing.
            if (IsHighlightTutorialElementRegistered(tutorialElementId))
            {
                return tutorialElements[tutorialElementId];
            } else
            {
                return null;
            }
        }

        public bool IsHighlightTutorialElementRegistered(string tutorialElemnentId)
        {
            return tutorialElements.ContainsKey(tutorialElemnentId);
        }

        public void HighlightTutorialElement(string tutorialElementId)
        {
            // The blocker is shown only when the first highlight begins. Elements also call Show
            // themselves when they highlight.
            if (highlightedElementCount == 0)
            {
                WindowedInputBlocker.Show();
            }
            if (tutorialElements.ContainsKey(tutorialElementId))
            {
                // Highlight returns false for an element that is already highlighted, so repeated
                // requests do not inflate the count.
                if (tutorialElements[tutorialElementId].Highlight())
                {
                    highlightedElementCount++;
                }
            }
        }

        public void RemoveHighlightForTutorialElement(string tutorialElementId)
        {
            if (tutorialElements.ContainsKey(tutorialElementId))
            {
                // The count drops only on a real removal. Example: with two elements highlighted
                // the count is 2; removing one leaves 1 and the blocker stays up; removing the
                // second reaches 0 and hides it.
                if (tutorialElements[tutorialElementId].RemoveHighlight())
                {
                    highlightedElementCount--;
                }
            }

            // This check runs even for unknown ids, so any call made while nothing is highlighted
            // hides the blocker.
            if (highlightedElementCount == 0) {
                WindowedInputBlocker.Hide();
            }
        }       
        
        /// <summary>
        /// Passed to the sequence manager as its completion callback. It runs after the last
        /// sequence has finished.
        /// </summary>
        private void OnLastSequenceDone()
        {
            EnableUIElementsToDisable();
            if (onTutorialCompleted != null)
            {
                OnTutorialCompleted.Invoke();
            }
        }

        private void DisableUIElementsToDisable(TutorialElement tutorialElement)
        {
            // Three cases. While the tutorial is running, a listed UI element's Button, or else
            // its Toggle, becomes non-interactable. After completion, or when skipping, it becomes
            // interactable again. A listed world element is left untouched while the tutorial is
            // running.
            if (!skipTutorial && !TutorialSequenceManager.IstutorialCompleted && tutorialElement is TutorialUIElement)
            {
                var button = tutorialElement.gameObject.GetComponent<UnityEngine.UI.Button>();
                if (button != null)
                {
                    button.interactable = false;
                }
                else
                {
                    var toggle = tutorialElement.gameObject.GetComponent<UnityEngine.UI.Toggle>();
                    if (toggle != null)
                    {
                        toggle.interactable = false;
                    }
                }
            }
            else if (TutorialSequenceManager.IstutorialCompleted || skipTutorial)
            {
                // The video button is never re-enabled here, so its interactable state stays under
                // the control of other code.
                if (tutorialElement.TutorialElementID == "VIDEO_BUTTON")
                {
                    return;
                }
                var button = tutorialElement.gameObject.GetComponent<UnityEngine.UI.Button>();
                // Only a non-interactable Button is changed. An interactable Button drops through
                // to the Toggle lookup.
                if (button != null && !button.IsInteractable())
                {
                    button.interactable = true;
                }
                else
                {
                    var toggle = tutorialElement.gameObject.GetComponent<UnityEngine.UI.Toggle>();
                    if (toggle != null && !toggle.IsInteractable())
                    {
                        toggle.interactable = true;
                    }
                }
            }
        }

        private void EnableUIElementsToDisable()
        {
            // Walks the id list rather than the registry, so listed elements that are not
            // registered at completion are not touched here.
            foreach (var tutorialElementId in uiElementIdsToDisable)
            {
                var tutorialElement = GetTutorialElementById(tutorialElementId);
                if (tutorialElement != null && tutorialElement is TutorialUIElement)
                {
                    var button = tutorialElement.gameObject.GetComponent<UnityEngine.UI.Button>();
                    if (button != null)
                    {
                        button.interactable = true;
                        // Once a Button is found, the Toggle is never checked, so a GameObject
                        // with both has only its Button re-enabled.
                        continue;
                    }
                    else
                    {
                        var toggle = tutorialElement.gameObject.GetComponent<UnityEngine.UI.Toggle>();
                        if (toggle != null)
                        {
                            toggle.interactable = true;
                            continue;
                        }
                    }
                }
            }
        }
    }
}
