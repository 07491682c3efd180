/*
 * Base for elements that a tutorial can highlight. Each element registers with TutorialManager
 * while enabled and unregisters when disabled. Subclasses implement Highlight and RemoveHighlight,
 * and can use the margins, the offset and the IsHighlighted state.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public abstract class TutorialElement : MonoBehaviour
    {
        [SerializeField]
        private string tutorialElementID = string.Empty;

        protected Guid windowGuid;
        protected bool IsHighlighted { get; set; }
        [SerializeField]
        protected float xMargin = 5;
        [SerializeField]
        protected float yMargin = 5;
        [SerializeField]
        protected Vector2 offset = Vector2.zero;

        public float XMargin { get { return xMargin; } set { xMargin = value; } }
        public float YMargin { get { return yMargin; } set { yMargin = value; } }
        public Vector2 Offset { get { return offset; } set { offset = value; } }

        public abstract bool Highlight();
        public abstract bool RemoveHighlight();

        public string TutorialElementID
        {
            get { return tutorialElementID; }
            set { tutorialElementID = value; }
        }

        private void OnEnable()
        {
            RegisterToTutorialManager();
        }

        private void OnDisable()
        {
            UnregisterToTutorialManager();
        }

        private void RegisterToTutorialManager()
        {
            StartCoroutine(WaitAFrameAndRegisterTutorialElement());
        }

        /// <summary>
        /// Overrides should call the base method so the element is still removed; the null check
        /// skips unregistering when no TutorialManager instance exists.
        /// </summary>
        protected virtual void UnregisterToTutorialManager()
        {
            if (TutorialManager.Instance != null)
            {
                TutorialManager.Instance.UnregisterTutorialElement(this);
            }
        }

        private IEnumerator WaitAFrameAndRegisterTutorialElement()
        {
            // Registration waits until the end of the frame and, unlike unregistering, does not
            // check TutorialManager.Instance for null.
            yield return new WaitForEndOfFrame();
            TutorialManager.Instance.RegisterTutorialElement(this);
        }
    }
}
