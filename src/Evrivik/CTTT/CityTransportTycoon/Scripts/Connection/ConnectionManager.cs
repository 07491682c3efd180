/*
 * Watches internet connectivity and resets the game when the connection stays lost. Initialize
 * creates the ConnectionMonitor singleton, subscribes to ConnectionEvent, sets the monitor's check
 * interval and requests an immediate check. A ConnectionLost event starts a per-frame timer
 * through UpdateRunner. Once more than the report delay has passed, the timer asks for a second
 * check, and a failed result makes City show the no-connection popup and reset the game.
 * ConnectionEstablished closes that popup, cancels any pending timer and saves the game if it is
 * loaded. DestroySingleton undoes the subscriptions and destroys the monitor.
 */
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using Evrivik.Core.ConnectionMonitor;
using Evrivik.Core.Events;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using System;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Connection
{
    public class ConnectionManager : BaseSingleton<ConnectionManager>, IEventObserver
    {
        /// <summary>
        /// Seconds between the monitor's own connectivity checks, passed to it during Initialize.
        /// </summary>
        private const float CONNECTION_TEST_INTERVAL = 30f;
        /// <summary>
        /// Seconds a loss must last before the second check runs.
        /// </summary>
        private const float CONNECTION_LOST_REPORT_DELAY = 20f;

        private static readonly Type[] relayEventTypes = new Type[]
        {
            typeof(ConnectionEvent)
        };

        /// <summary>
        /// True only while RunDelayTimer is registered with UpdateRunner. It guards each Unregister
        /// call so the timer is removed only when it is actually running.
        /// </summary>
        private bool timerRunning = false;
        /// <summary>
        /// Time.time recorded when the ConnectionLost event arrived, used as the start of the
        /// delay.
        /// </summary>
        private float connectionLostTimer;

        public override void Initialize()
        {
            // The monitor must exist before its interval is set and a check is requested on the
            // next lines.
            BaseSingleton<ConnectionMonitor>.InstantiateAndInitialize();
            EventRelay.Register(this, relayEventTypes);
            BaseSingleton<ConnectionMonitor>.Instance.CheckTimeInterval = CONNECTION_TEST_INTERVAL;
            // The result of this startup check also goes to OnConnectionDoubleCheckDone, so having
            // no connection at launch leads straight to the popup and game reset, without the
            // delay.
            BaseSingleton<ConnectionMonitor>.Instance.RequestCheckForInternetConnection(OnConnectionDoubleCheckDone);
            base.Initialize();
        }

        public override void DestroySingleton()
        {
            // Stops a pending delay timer so it does not keep running after the singleton is gone.
            if (timerRunning)
            {
                UpdateRunner.Unregister(RunDelayTimer);
                timerRunning = false;
            }

            BaseSingleton<ConnectionMonitor>.DestroyInstance();
            EventRelay.Unregister(this, relayEventTypes);

            base.DestroySingleton();
        }
        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is ConnectionEvent)
            {
                switch ((ConnectionEvent)gameEvent)
                {
                    case ConnectionEvent.ConnectionEstablished:
                        {
                            if (ViewManager.Instance.IsActiveView((int)GameDialogDescriptors.NoInternetConnectionDescriptor.viewId))
                            {
                                ViewManager.Instance.RemoveView((int)GameDialogDescriptors.NoInternetConnectionDescriptor.viewId);
                            }

                            // Connection came back inside the delay window, so the pending second
                            // check is cancelled.
                            if (timerRunning)
                            {
                                UpdateRunner.Unregister(RunDelayTimer);
                                timerRunning = false;
                            }

                            if (CityManager.GameLoadedAndInitialized)
                            {
                                // Automatically save game when connection is once again established
                                SaveSystem.SaveAll();
                            }

                            break;
                        }
                    case ConnectionEvent.ConnectionLost:
                        {
                            // Example: if the loss arrives at Time.time 100, RunDelayTimer fires
                            // the second check on the first frame where Time.time exceeds 120.
                            connectionLostTimer = Time.time;
                            UpdateRunner.Register(RunDelayTimer);
                            timerRunning = true;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Runs every frame while registered and does nothing until the delay has passed.
        /// </summary>
        private void RunDelayTimer()
        {
            if (Time.time - connectionLostTimer > CONNECTION_LOST_REPORT_DELAY)
            {
                BaseSingleton<ConnectionMonitor>.Instance.RequestCheckForInternetConnection(OnConnectionDoubleCheckDone);
                // The timer runs once. It unregisters itself right after requesting the check, and
                // only a new ConnectionLost event starts it again.
                UpdateRunner.Unregister(RunDelayTimer);
                timerRunning = false;
            }
        }

        /// <summary>
        /// Callback for both the startup check and the delayed check. It acts only when the latest
        /// result reports no connection.
        /// </summary>
        private void OnConnectionDoubleCheckDone()
        {
            if (!BaseSingleton<ConnectionMonitor>.Instance.GetLastInternetConnectionCheckResult())
            {
                BaseSingleton<City.City>.Instance.ShowPopupAndResetGame(GameDialogDescriptors.NoInternetConnectionDescriptor);
            }
        }
    }
}
