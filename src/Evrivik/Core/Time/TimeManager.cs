/*
 * Global clock whose time comes from the function passed to Initialize, which must run before
 * Instance is used; it also reads and sets Unity's time scale.
 */
using System;

namespace Evrivik.Core.Time
{
	public class TimeManager
	{
		private readonly Func<DateTime> timeSource;

		private TimeManager(Func<DateTime> timeSource)
		{
			this.timeSource = timeSource;
		}

		public static TimeManager Instance { get; private set; }

		public DateTime CurrentTime => timeSource();

		public static void Initialize(Func<DateTime> timeSource)
		{
			Instance = new TimeManager(timeSource);
		}

		public float GetTimeScale()
		{
			return UnityEngine.Time.timeScale;
		}

		public void SetTimeScale(float timeScale)
		{
			UnityEngine.Time.timeScale = timeScale;
		}
	}
}
