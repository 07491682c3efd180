/*
 * Unity error and warning logging with optional string.Format arguments.
 */
using UnityEngine;

namespace Evrivik.Core.Debugging
{
    public static class DebugTools
    {
        public static void LogError(string message, params object[] args)
        {
            Debug.LogError(Format(message, args));
        }

        public static void LogWarning(string message, params object[] args)
        {
            Debug.LogWarning(Format(message, args));
        }

        /// <summary>
        /// With no args the message is logged as written, so text containing braces does not throw
        /// FormatException.
        /// </summary>
        private static string Format(string message, object[] args)
        {
            return args == null || args.Length == 0 ? message : string.Format(message, args);
        }
    }
}
