/*
 * Nesting pause counter. OnPause fires only when the count leaves zero and OnResume only when it
 * returns to zero, so every Pause needs one matching Resume. Handlers subscribe through the public
 * onPause and onResume events.
 */
using UnityEngine;

namespace Evrivik.Core.PauseSystem
{
    public class PauseSystem
    {
        public delegate void PauseEventHandler();

        public delegate void ResumeEventHandler();

        static int pauseCount = 0;

        public static bool IsPaused
        {
            get { return pauseCount > 0; }
        }

        static event PauseEventHandler OnPause;

        public static void Pause()
        {
            if (pauseCount == 0 && OnPause != null)
            {
                // Raised before the increment, so IsPaused still reads false inside pause
                // handlers.
                OnPause();
            }

            pauseCount++;
        }

        static event ResumeEventHandler OnResume;

        public static void Resume()
        {
            // Decrementing first means IsPaused already reads false inside resume handlers. After
            // two Pause calls, OnResume fires only on the second Resume.
            pauseCount--;

            if (pauseCount == 0 && OnResume != null)
            {
                OnResume();
            }
        }

        #region Public events

        public static event PauseEventHandler onPause
        {
            add { OnPause += value; }
            remove { OnPause -= value; }
        }

        public static event ResumeEventHandler onResume
        {
            add { OnResume += value; }
            remove { OnResume -= value; }
        }

        #endregion
    }
}
