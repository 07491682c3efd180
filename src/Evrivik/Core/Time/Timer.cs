/*
 * Interval timer driven by the shared UpdateRunner. Starting or restarting a timer registers a
 * single static TickActiveTimers callback, which advances every active timer by the frame's delta
 * time. Each interval fires onTick. When the repeat count is used up, the timer stops and fires
 * onComplete, so a repeat of 2 completes on the third interval, and a negative repeat never
 * completes.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Utils;

namespace Evrivik.Core.Time
{
	public class Timer : ITimer
	{
		private static readonly List<Timer> activeTimers = new List<Timer>();

		private readonly float interval;
		private readonly Action onComplete;
		private readonly int repeatCount;
		private readonly Action onTick;

		private float elapsed;
		private int repeatsLeft;

		private Timer(float interval, Action onComplete, int repeatCount, Action onTick)
		{
			this.interval = interval;
			this.onComplete = onComplete;
			this.repeatCount = repeatCount;
			this.onTick = onTick;
		}

		public bool IsActive { get; private set; }

		public static Timer Start(float seconds, Action onComplete, int repeat = 0, Action onTick = null)
		{
			var timer = new Timer(seconds, onComplete, repeat, onTick);
			timer.Restart();
			return timer;
		}

		public void Restart()
		{
			elapsed = 0f;
			repeatsLeft = repeatCount;

			if (!IsActive)
			{
				IsActive = true;
				activeTimers.Add(this);
			}

			UpdateRunner.Instance.Register(TickActiveTimers);
		}

		public void Stop()
		{
			IsActive = false;
			activeTimers.Remove(this);
		}

		public void Tick(float deltaTime)
		{
			elapsed += deltaTime;

			// Catches up on several intervals within one long frame. For example, an interval of 1
			// with 2.5 elapsed fires twice and keeps 0.5.
			while (IsActive && elapsed >= interval)
			{
				elapsed -= interval;
				onTick?.Invoke();

				if (repeatsLeft == 0)
				{
					Stop();
					onComplete?.Invoke();
				}
				else if (repeatsLeft > 0)
				{
					repeatsLeft--;
				}

				// A zero or negative interval fires once per tick instead of looping forever.
				if (interval <= 0f)
				{
					elapsed = 0f;
					break;
				}
			}
		}

		private static void TickActiveTimers()
		{
			float deltaTime = UnityEngine.Time.deltaTime;

			// Iterates a copy so that callbacks which start or stop timers don't change the list
			// mid-loop.
			foreach (Timer timer in activeTimers.ToArray())
			{
				if (timer.IsActive)
				{
					timer.Tick(deltaTime);
				}
			}
		}
	}
}
