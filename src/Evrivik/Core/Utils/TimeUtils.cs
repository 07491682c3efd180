using System;

namespace Evrivik.Core.Utils
{
    /// <summary>
    /// Conversions between <see cref="DateTime"/> and Unix timestamps (seconds since 1970-01-01 UTC).
    /// </summary>
    public static class TimeUtils
    {
        public static double ToUnixTime(DateTime time)
        {
            return (time.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
        }

        public static DateTime FromUnixTime(double seconds)
        {
            return DateTime.UnixEpoch.AddSeconds(seconds);
        }
    }
}
