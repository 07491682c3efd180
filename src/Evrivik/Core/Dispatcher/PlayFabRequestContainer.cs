/*
 * Holds one PlayFab call ready to send: the request, callbacks, custom data and extra headers are
 * set as properties, and Dispatch hands them all to whatever is subscribed to Endpoint, doing
 * nothing when nothing is subscribed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PlayFab;

namespace Evrivik.Core.Dispatcher
{
    public class PlayFabRequestContainer<TRequest, TResult> : BaseRequestContainer
    {
        public PlayFabRequestContainer(bool needsInternetConnection)
        {
        }

        public event Action<TRequest, Action<TResult>, Action<PlayFabError>, object, Dictionary<string, string>> Endpoint;

        public TRequest Request { get; set; }

        public Action<TResult> SuccessCallback { get; set; }

        public Action<PlayFabError> FailureCallback { get; set; }

        public object CustomData { get; set; }

        public Dictionary<string, string> ExtraHeaders { get; set; }

        public override bool IsUpdateable
        {
            get { return false; }
        }

        public override void Dispatch()
        {
            Endpoint?.Invoke(Request, SuccessCallback, FailureCallback, CustomData, ExtraHeaders);
        }

        /// <summary>
        /// Identity equality with a matching identity hash, so two containers carrying equal
        /// requests still count as different entries in sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }
    }
}
