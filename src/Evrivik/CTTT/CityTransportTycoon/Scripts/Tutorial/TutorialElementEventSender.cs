/*
 * Base for components that report a tutorial step's completion. SendEvent dispatches the
 * completion enum chosen in the inspector through EventRelay, with the optional TutorialElement as
 * payload, which may be null. Subclasses decide when to call it.
 */
using Evrivik.Core.Events;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class TutorialElementEventSender : MonoBehaviour
    {
        [SerializeField]
        private GeneratedEnums.TutorialStepCompletionEnum eventCompletionEvent;

        [SerializeField, Tooltip("Can remain empty.")]
        private TutorialElement tutorialElement;

        public GeneratedEnums.TutorialStepCompletionEnum EventCompletionEvent { get => eventCompletionEvent; set => eventCompletionEvent = value; }
        public TutorialElement TutorialElement { get => tutorialElement; set => tutorialElement = value; }

        protected void SendEvent()
        {
            EventRelay.Dispatch(eventCompletionEvent, tutorialElement);
        }
    }
}
