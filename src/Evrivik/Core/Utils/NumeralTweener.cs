/*
 * Animates a displayed whole number toward a new target over a fixed duration, raising
 * OnValueChanged each frame until it arrives. Initialize sets the value without animating, and
 * setting TargetValue restarts the animation from the current number.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Evrivik.Core.Utils
{
	public class NumeralTweener : MonoBehaviour
	{
		public class ValueChangedEvent : UnityEvent<long>
		{
		}

		private readonly ValueChangedEvent onValueChanged = new ValueChangedEvent();

		private long currentValue;
		private long startValue;
		private long targetValue;
		private float duration;
		private float elapsed;

		public ValueChangedEvent OnValueChanged => onValueChanged;

		public long TargetValue
		{
			set
			{
				startValue = currentValue;
				targetValue = value;
				elapsed = 0f;
			}
		}

		public void Initialize(long value, float duration)
		{
			currentValue = startValue = targetValue = value;
			this.duration = duration;
		}

		private void Update()
		{
			if (currentValue == targetValue)
			{
				return;
			}

			elapsed += UnityEngine.Time.deltaTime;
			float progress = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			// For example, going from 100 to 200 at 30% progress gives 130; a zero duration jumps
			// straight to the target.
			currentValue = startValue + (long)System.Math.Round((targetValue - startValue) * (double)progress);
			onValueChanged.Invoke(currentValue);
		}
	}
}
