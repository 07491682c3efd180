/*
 * Shows a short warning text and can remove itself after a delay. Before it finishes the view
 * manager's out-transition, it fades the text and background away. UpdateView accepts either a
 * plain string or a GameWarningMessageObject and starts the AutoClose timer. When the timer
 * expires, the view is removed by its fixed id. The ViewManager then calls TransitionOut, which
 * stores the completion callback and runs the fade coroutine before handing over to the base
 * transition.
 */
using System.Collections;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Debugging;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class GameWarningMessageView : BaseView
    {
        /// <summary>
        /// The same value that InfrastructureHUDView uses to add this warning view.
        /// </summary>
        private const int WarningMessageViewId = -1367863870;

        [SerializeField]
        private Image backImage;

        [SerializeField]
        private Text warningText;

        ViewTransitionComplete onOutComplete;

        public enum GameWarningType
        {
            /// <summary>
            /// Limit has the same value as the view id, so it can be used in place of the id.
            /// </summary>
            Limit = WarningMessageViewId
        }

        public void Start()
        {
        }

        private void OnDisable()
        {
            CloseView();
        }

        public struct GameWarningMessageObject
        {
            public string message;
            public float duration;

            /// <summary>
            /// Two seconds is the default on-screen time.
            /// </summary>
            public GameWarningMessageObject(string message, float duration = 2f)
            {
                this.message = message;
                this.duration = duration;
            }
        }

        public override void UpdateView(object data)
        {
            if (data != null)
            {
                // A bare string is wrapped with the two-second default.
                if (data is string)
                {
                    data = new GameWarningMessageObject(data as string);
                }

                if (data is GameWarningMessageObject)
                {
                    GameWarningMessageObject message = (GameWarningMessageObject)data;
                    warningText.text = message.message;
                    // A negative duration starts no timer, so the message stays until something
                    // else removes the view.
                    if (message.duration >= 0)
                        StartCoroutine(AutoClose(message.duration));
                }
                else                
                {
                    DebugTools.LogError("The GameWarningMessageView requires the GameWarningMessageObject argument when opened.");
                }
            }
        }

        public override void TransitionIn()
        {
            base.TransitionIn();
        }

        public override void TransitionOut(ViewTransitionComplete onOutComplete)
        {
            this.onOutComplete = onOutComplete;
            StartCoroutine(CloseMessage());
        }

        /// <summary>
        /// Drops the stored callback so CloseMessage has nothing left to pass on after destruction.
        /// </summary>
        public override void DestroyView()
        {
            onOutComplete = null;
        }

        IEnumerator AutoClose(float duration)
        {
            yield return new WaitForSeconds(duration);
            ViewManager.Instance.RemoveView(WarningMessageViewId);
        }

        #region Close message

        /// <summary>
        /// Fades the text and background alpha to zero over one second; for example, after 0.5 s
        /// both are at half their starting alpha. Color.Lerp clamps t, so a last frame that
        /// overshoots one second still ends at zero. Without warningText, the fade is skipped and
        /// the out-transition completes immediately.
        /// </summary>
        IEnumerator CloseMessage()
        {
            if (warningText != null)
            {
                float timeElapsed = 0;
                float totalTime = 1;

                Color startColor = warningText.color;
                Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0f);

                Color startBackColor = backImage.color;
                Color endBackColor = new Color(startBackColor.r, startBackColor.g, startBackColor.b, 0f);


                while (timeElapsed < totalTime)
                {
                    timeElapsed += Time.deltaTime;
                    warningText.color = Color.Lerp(startColor, endColor, timeElapsed / totalTime);
                    backImage.color = Color.Lerp(startBackColor, endBackColor, timeElapsed / totalTime);
                    yield return null;
                }
            }

            // Runs only after the fade, handing over the callback that TransitionOut stored.
            base.TransitionOut(onOutComplete);
        }

        #endregion
    }
}
