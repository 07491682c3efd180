/*
 * Invokes a delegate only when it is not null, so callers can fire an Action that was never set
 * without checking it first; a null delegate does nothing.
 */
using System;

namespace Evrivik
{
    public static class ActionExtensions
    {
        public static void SafeInvoke(this Action action)
        {
            action?.Invoke();
        }

        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            action?.Invoke(arg);
        }

        public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            action?.Invoke(arg1, arg2);
        }
    }
}
