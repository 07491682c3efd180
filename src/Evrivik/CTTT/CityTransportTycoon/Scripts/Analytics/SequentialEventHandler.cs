/*
 * Holds at most one open analytics event that is built across separate calls. Start creates it,
 * parameter calls add to it, and end stamps the super parameters, records it and clears the slot.
 * Parameters or endings with nothing open are ignored, and a new start discards any unfinished
 * event.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics
{
	using DeltaDNA;

	public class SequentialEventHandler
	{
		private GameEvent sequentialEvent;

		public SequentialEventHandler()
		{
		}

		public bool IsLoggingSequentialEvent()
		{
			return this.sequentialEvent != null;
		}

		public void StartSequentialEvent(string eventId)
		{
			this.sequentialEvent = new GameEvent(eventId);
		}

		public void LogSequentialEventParameter(string paramId, object value)
		{
			if (this.sequentialEvent == null)
			{
				return;
			}

			this.sequentialEvent.AddParam(paramId, value);
		}

		public void EndSequentialEvent()
		{
			if (this.sequentialEvent == null)
			{
				return;
			}

			CityAnalyticsWrapper.AddSuperParams(ref this.sequentialEvent);

			DDNA.Instance.RecordEvent(this.sequentialEvent);
			this.sequentialEvent = null;
		}
	}
}
