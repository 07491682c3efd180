/*
 * Relays application lifecycle callbacks to EventRelay as ApplicationStateEvent values, through
 * one hidden object created by Initialize that persists across scene loads.
 */
using Evrivik.Core.Events;
using UnityEngine;

namespace Evrivik.Core.ApplicationState
{
    public class ApplicationStateMonitor : MonoBehaviour
    {
        private static ApplicationStateMonitor instance;

        public static void Initialize()
        {
            if (instance == null)
            {
                var go = new GameObject("ApplicationStateMonitor") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ApplicationStateMonitor>();
            }
        }

        private void OnApplicationPause(bool paused)
        {
            EventRelay.Dispatch(paused ? ApplicationStateEvent.ApplicationPaused : ApplicationStateEvent.ApplicationResumed);
        }

        /// <summary>
        /// Focus changes map onto the same paused and resumed events as OnApplicationPause, so
        /// observers may receive the same state from both callbacks.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            EventRelay.Dispatch(hasFocus ? ApplicationStateEvent.ApplicationResumed : ApplicationStateEvent.ApplicationPaused);
        }

        private void OnApplicationQuit()
        {
            EventRelay.Dispatch(ApplicationStateEvent.ApplicationQuit);
        }
    }
}
