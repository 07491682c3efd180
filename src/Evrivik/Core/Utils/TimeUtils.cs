/*
 * Converts between DateTime and seconds since the Unix epoch, turning local times into UTC first.
 */
using System;

namespace Evrivik.Core.Utils
{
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
