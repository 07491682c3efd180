using System;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
		/// <summary>
		/// Represents a tutorial sequence that contains a list of steps to be executed in order to complete it.
		/// This interface follows the Command Pattern
		/// </summary>
		public interface ITutorialSequence
		{
				/// <summary>
				/// StartSequence takes a callback of this same type, so both routes carry a string.
				/// </summary>
				Action<string> OnSequenceCompleted
				{
						get;
						set;
				}

				string Id
				{
						get;
						set;
				}

				/// <summary>
				/// List order is run order, and Skip jumps to the last entry, so an empty list has
				/// no step to jump to.
				/// </summary>
				List<ITutorialStep> Steps
				{
						get;
						set;
				}

				/// <summary>
				/// Starts executing the sequence steps
				/// </summary>
				void StartSequence(Action<string> onSequenceCompleted);

				/// <summary>
				/// Skips directly to the last step
				/// </summary>
				void Skip();
		}
}
