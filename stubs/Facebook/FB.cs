// Stand-in for the Facebook SDK for Unity (Facebook.Unity): initialises, is never logged in, answers a login as cancelled and graph calls with an error.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string TokenString { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Debug.Log("Facebook: login cancelled");
            // Shows no login dialog: the callback runs before this call returns, with Cancelled
            // true and no error. The real SDK answers only after the user acts on the dialog.
            callback?.Invoke(new Result(null, "{\"cancelled\":true}", true));
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string error = "Facebook: not logged in, no graph call " + query;
            Debug.Log(error);
            callback?.Invoke(new Result(error, "{\"error\":\"not logged in\"}", false));
        }

        private class Result : ILoginResult, IGraphResult
        {
            internal Result(string error, string rawResult, bool cancelled)
            {
                Error = error;
                RawResult = rawResult;
                Cancelled = cancelled;
            }

            public string Error { get; private set; }

            public string RawResult { get; private set; }

            public bool Cancelled { get; private set; }

            public Texture2D Texture
            {
                // Always null in this stub. In the real SDK, the result of a picture request
                // carries the downloaded image.
                get { return null; }
            }
        }
    }
}
