/*
 * Tracks internet reachability by repeatedly opening a URL on a background thread, and dispatches
 * ConnectionEstablished or ConnectionLost through the EventRelay when the result changes. A
 * repeating coroutine waits for any running check thread, publishes the last result, starts a new
 * thread, then pauses for CheckTimeInterval. The thread and the Unity side share only the
 * InternetConnectionCheckThreadControl object, and every read or write of its fields is locked. A
 * RequestReconnect event or RequestCheckForInternetConnection restarts that coroutine at once and
 * runs a second one that waits for the thread's result, then invokes the queued callbacks.
 * debugMode picks the URL list and the pause; in Off mode an environment variable can replace the
 * list with a single URL.
 */
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading;
using Evrivik.Core.Utils;
using UnityEngine;

namespace Evrivik.Core.ConnectionMonitor
{
    public class ConnectionMonitor : BaseSingleton<ConnectionMonitor>, IEventObserver
    {
        public enum DebugMode
        {
            Off,//                       Normal - looks for google.com, twitter, facebook, cycle check every 120secs 
            NormalFastCycling,//         Cycle every 2 secs
            ShortDisconnectsFastCycling,//    Google.com unreachable, but twitter/fb is.
            LongDisconnectsFastCycling,//      All sites are unreachable.
            LongDisconnectsMediumCycling//      All sites are unreachable.
        }

        /// <summary>
        /// Pause lengths in seconds: 120 for Off, 2 for the fast-cycling modes, 5 for
        /// LongDisconnectsMediumCycling.
        /// </summary>
        private const float DEFAULT_SECONDS_TO_WAIT = 120f;
        private const float DEBUG_SECONDS_TO_WAIT = 2f;
        private const float DEBUG_SECONDS_TO_WAIT_ALT = 5f;

        /// <summary>
        /// Nothing in this class assigns it, so the Off defaults apply.
        /// </summary>
        private ConnectionMonitor.DebugMode debugMode = ConnectionMonitor.DebugMode.Off;

        private class InternetConnectionCheckThreadControl
        {
            /// <summary>
            /// hasInternetConnection is the result of the last finished check, threadCheckingDone
            /// is false while a started thread is pending, and urlIndex is the array entry the next
            /// thread tries.
            /// </summary>
            public bool hasInternetConnection = false;
            public bool threadCheckingDone = true;
            public int urlIndex = 0;
        }

        // Server URLs for internet connection checks
        static readonly string[] URL_TO_CHECK_CONNECTION = new string[] { "http://www.google.com", "https://www.google.com", "http://t.co/", "https://twitter.com/", "https://www.facebook.com/" };
        // Environment variable naming the one URL to check instead, e.g. a file:// URL on this machine
        const string CONNECTION_CHECK_URL_VARIABLE = "CTT_CONNECTION_CHECK_URL";

        /// <summary>
        /// Used only by the debug modes, where urlIndex advances after a success as well as after a
        /// failure, so checks walk through the whole array.
        /// </summary>
        static readonly string[] URL_DEBUG_SHORT_GAP = new string[] { "http://www.google.com", "https://www.google.com", "http://t.co/", "https://twitter.com/", "https://www.facebook.com/", string.Empty, string.Empty, string.Empty };
        static readonly string[] URL_DEBUG_LARGE_GAP = new string[] { "http://www.google.com", "http://t.co/", "https://www.facebook.com/", "http://t.co/", "https://www.facebook.com/", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        //fields
        private ConnectionMonitor.InternetConnectionCheckThreadControl threadControl;
        /// <summary>
        /// Thread of the most recent check; replaced each cycle and marked as background, and never
        /// aborted.
        /// </summary>
        private Thread internetConnectionCheckThread;
        /// <summary>
        /// Built once, on the first coroutine run, and reused by every new thread.
        /// </summary>
        private ThreadStart internetConnectionCheckThreadStart;
        /// <summary>
        /// Handle of the running repeating coroutine so it can be stopped; null while stopped.
        /// </summary>
        private IEnumerator internetCheckingCoroutine = null;
        /// <summary>
        /// Cached pause object, rebuilt only when CheckTimeInterval is set, so each cycle avoids a
        /// new allocation.
        /// </summary>
        private WaitForSeconds internetCheckPauseTime;
        private float checkPauseTime;
 
        /// <summary>
        /// Last status reported to listeners; it starts false, so a first successful check
        /// dispatches ConnectionEstablished while a first failure dispatches nothing.
        /// </summary>
        private bool hadInternetConnectionPreviously = false;

        //event types for EventRelay
        static readonly Type[] relayEventTypes = { typeof(ConnectionEvent) };

        //properties
        public bool CheckingRequestDone { get; private set; }

        /// <summary>
        /// A new value takes effect at the next pause; a pause already yielded keeps its old
        /// length.
        /// </summary>
        public float CheckTimeInterval
        {
            get { return checkPauseTime; }
            set
            {
                checkPauseTime = value;
                internetCheckPauseTime = new WaitForSeconds(checkPauseTime);
            }
        }

        /// <summary>
        /// Callbacks queued by RequestCheckForInternetConnection; all run together when the pending
        /// check completes, and then the queue is cleared.
        /// </summary>
        private event Action onExternalCheckDoneAction;

        //interface implementations
        //======================================================================================
        public void HandleEvent(IComparable gameEvent, object data)
        {
            // Only RequestReconnect is acted on; other values are ignored.
            if (gameEvent is ConnectionEvent)
            {
                ConnectionEvent networkEvent = (ConnectionEvent)gameEvent;
                switch (networkEvent)
                {
                    case ConnectionEvent.RequestReconnect:
                        this.RequestCheckForInternetConnection(null);
                        break;
                }
            }
        }

        //singleton setup
        //======================================================================================
        public override void Initialize()
        {
            // Starting as true lets the first request launch a check coroutine.
            this.CheckingRequestDone = true;

            //prepare thread
            if (this.threadControl == null)
            {
				// An existing control object is reused, so a check thread still running from
				// earlier keeps locking the same instance.
				this.threadControl = new ConnectionMonitor.InternetConnectionCheckThreadControl();
			}

            lock (this.threadControl)
            {
                this.threadControl.hasInternetConnection = false;
                this.threadControl.threadCheckingDone = true;
                this.threadControl.urlIndex = 0;
            }

            // Must come before the coroutine starts, because the coroutine's first pause yields
            // internetCheckPauseTime; GetDefaultSecondsToWait also locks threadControl, which
            // exists by now.
            this.CheckTimeInterval = GetDefaultSecondsToWait();
            this.StartCheckCoroutine();
            EventRelay.Register(this, ConnectionMonitor.relayEventTypes);
            base.Initialize();
        }

        public override void DestroySingleton()
        {
            this.Shutdown();
            base.DestroySingleton();
        }

        //public methods
        //======================================================================================
        public void RequestCheckForInternetConnection(Action onRequestdone = null)
        {
            // The callback is queued even when a check is already pending, so it runs when that
            // check ends; a null argument adds nothing.
            this.onExternalCheckDoneAction += onRequestdone;
            if (this.CheckingRequestDone)
            {
                this.CheckingRequestDone = false;
                CoroutineRunner.RunCoroutine(this.CheckForInternetConnection());
            }
        }

        /// <summary>
        /// Also pushes the result through UpdateConnectionStatus, so calling this can dispatch
        /// ConnectionEstablished or ConnectionLost.
        /// </summary>
        public bool GetLastInternetConnectionCheckResult()
        {
            bool result = false;
            lock (this.threadControl)
            {
                result = this.threadControl.hasInternetConnection;
            }
            this.UpdateConnectionStatus(result);
            return result;
        }

        //private methods
        //======================================================================================
        private IEnumerator RepeatingCheckCoroutine()
        {
            if (this.internetConnectionCheckThreadStart == null)
            {
                this.internetConnectionCheckThreadStart = new ThreadStart(this.InternetConnectionCheckThread);
            }

            while (true)
            {
                // When the coroutine was restarted while a check was running, it waits frame by
                // frame for that thread, so this coroutine never starts a second thread alongside
                // it.
                if (this.internetConnectionCheckThread != null && this.internetConnectionCheckThread.IsAlive)
                {
                    //wait for thread to finish
                    while (this.internetConnectionCheckThread.IsAlive)
                    {
                        yield return null;
                    }
                }

                // The result published here comes from the previous thread, not the one about to
                // start; right after Initialize it is false, which dispatches nothing.
                bool localConnectionStatus = false;
                lock (this.threadControl)
                {
                    localConnectionStatus = this.threadControl.hasInternetConnection;
                    // Cleared before the thread starts so CheckForInternetConnection keeps waiting
                    // until this new thread sets it again.
                    this.threadControl.threadCheckingDone = false;
                }
                this.UpdateConnectionStatus(localConnectionStatus);

                this.internetConnectionCheckThread = new Thread(this.internetConnectionCheckThreadStart);
                this.internetConnectionCheckThread.IsBackground = true;
                this.internetConnectionCheckThread.Start();

                // The pause counts from the thread start; a check slower than the interval makes
                // the next cycle wait in the loop above.
                yield return this.internetCheckPauseTime;
            }
        }

        /// <summary>
        /// A check thread that has already started keeps running in the background until its
        /// request returns.
        /// </summary>
        private void Shutdown()
        {
            this.StopCheckCoroutine();
            EventRelay.Unregister(this, ConnectionMonitor.relayEventTypes);
        }
        /// <summary>
        /// Example in Off mode with the built-in list: a failure at index 0 makes the next thread
        /// try index 1, a failure at the last index wraps to 0, and a success leaves the index so
        /// the same URL is tried again.
        /// </summary>
        private void InternetConnectionCheckThread()
        {
            //here we're on the other thread! Make no calls to Unity's core lib!
            string[] urlsToCheck = this.GetURLToCheckArray();
            int index = 0;
            try
            {
                lock (this.threadControl)
                {
                    index = this.threadControl.urlIndex;
                }

                // Only whether the stream opens matters; any exception here is caught below and
                // counts as no connection.
                WebClient myClient = new WebClient();
                Stream data = myClient.OpenRead(urlsToCheck[index]);
                data.Close();
                data = null;

                lock (this.threadControl)
                {
                    if (this.debugMode != ConnectionMonitor.DebugMode.Off)
                    {
                        // The index is not wrapped here; once it passes the last entry, the next
                        // thread's array read throws, and the catch treats that as a failure and
                        // resets the index to 0.
                        this.threadControl.urlIndex++;
                    }
                    this.threadControl.hasInternetConnection = true;
                    this.threadControl.threadCheckingDone = true;
                }
            }
            catch
            {
                // Moves to the next URL, wrapping to 0, so consecutive failures cycle through the
                // array.
                index++;
                if (index >= urlsToCheck.Length) { index = 0; }

                lock (this.threadControl)
                {
                    this.threadControl.hasInternetConnection = false;
                    this.threadControl.threadCheckingDone = true;
                    this.threadControl.urlIndex = index;
                }
            }
        }

        //coroutine waits for thread to finish and send results to listeners
        private IEnumerator CheckForInternetConnection()
        {
            // Restarting the repeating coroutine starts a check right away instead of after the
            // remaining pause; the new coroutine first waits for any thread still running.
            this.StopCheckCoroutine();
            this.StartCheckCoroutine();

            bool localThreadCheckingOngoing = true;
            while (localThreadCheckingOngoing)
            {
                // Polls once per frame until the shared flag shows the pending thread has
                // finished.
                yield return null;

                lock (this.threadControl)
                {
                    localThreadCheckingOngoing = !this.threadControl.threadCheckingDone;
                }
            }

            bool localHasInternetConnection = false;
            lock (this.threadControl)
            {
                localHasInternetConnection = this.threadControl.hasInternetConnection;
            }
            // Publishes the result immediately instead of waiting for the next cycle.
            this.UpdateConnectionStatus(localHasInternetConnection);

            //and we're done!
            this.CheckingRequestDone = true;

            //execute action if supplied
            if(onExternalCheckDoneAction != null)
            {
                // Every queued callback runs once, after CheckingRequestDone is already true.
                onExternalCheckDoneAction();
                onExternalCheckDoneAction = null;
            }
        }

        private void StartCheckCoroutine()
        {
            // A fresh iterator each time, so a stopped coroutine never resumes;
            // CheckForInternetConnection stops the old one before calling this.
            this.internetCheckingCoroutine = this.RepeatingCheckCoroutine();
            CoroutineRunner.RunCoroutine(this.internetCheckingCoroutine);
        }

        private void StopCheckCoroutine()
        {
            if (this.internetCheckingCoroutine != null)
            {
                CoroutineRunner.StopCoroutine(this.internetCheckingCoroutine);
                this.internetCheckingCoroutine = null;
            }
        }

        /// <summary>
        /// Dispatches only on change. Example: results false, true, true, false produce
        /// ConnectionEstablished once and then ConnectionLost once.
        /// </summary>
        private void UpdateConnectionStatus(bool connected)
        {
            if (connected)
            {
                if (!this.hadInternetConnectionPreviously)
                {
                    //ok now we're connected from a disconnected mode
                    this.hadInternetConnectionPreviously = true;
                    EventRelay.Dispatch(ConnectionEvent.ConnectionEstablished, null);
                }
            }
            else
            {
                if (this.hadInternetConnectionPreviously)
                {
                    //previously we were connected, but now it got lost
                    this.hadInternetConnectionPreviously = false;
                    EventRelay.Dispatch(ConnectionEvent.ConnectionLost, null);
                }
            }
        }

        /// <summary>
        /// Read under the lock because the check thread also reads debugMode.
        /// </summary>
        private float GetDefaultSecondsToWait()
        {
            float result;
            lock (this.threadControl)
            {
                switch (this.debugMode)
                {
                    case ConnectionMonitor.DebugMode.NormalFastCycling:
                    case ConnectionMonitor.DebugMode.ShortDisconnectsFastCycling:
                    case ConnectionMonitor.DebugMode.LongDisconnectsFastCycling:
                            result = ConnectionMonitor.DEBUG_SECONDS_TO_WAIT;
                        break;
                    case ConnectionMonitor.DebugMode.LongDisconnectsMediumCycling:
                            result = ConnectionMonitor.DEBUG_SECONDS_TO_WAIT_ALT;
                        break;
                    default:
                        result = ConnectionMonitor.DEFAULT_SECONDS_TO_WAIT;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs on the check thread. In Off mode the environment variable is read on every check,
        /// and a non-empty value gives a one-entry array, so after a failure the index goes 0 to 1,
        /// which wraps back to 0.
        /// </summary>
        private string[] GetURLToCheckArray()
        {
            string[] result;
            lock (this.threadControl)
            {
                switch (this.debugMode)
                {
                    case ConnectionMonitor.DebugMode.ShortDisconnectsFastCycling:
                            result = ConnectionMonitor.URL_DEBUG_SHORT_GAP;
                        break;
                    case ConnectionMonitor.DebugMode.LongDisconnectsFastCycling:
                    case ConnectionMonitor.DebugMode.LongDisconnectsMediumCycling:
                            result = ConnectionMonitor.URL_DEBUG_LARGE_GAP;
                        break;
                    default:
                        string localCheckUrl = Environment.GetEnvironmentVariable(CONNECTION_CHECK_URL_VARIABLE);
                        result = string.IsNullOrEmpty(localCheckUrl) ? ConnectionMonitor.URL_TO_CHECK_CONNECTION : new string[] { localCheckUrl };
                        break;
                }
            }
            return result;
        }
    }
}
