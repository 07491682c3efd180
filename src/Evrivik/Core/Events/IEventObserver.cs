/*
 * Receives events keyed by any IComparable, which every enum here is, together with an untyped
 * data payload.
 */
using System;

namespace Evrivik.Core.Events
{
		public interface IEventObserver
		{
				void HandleEvent(IComparable gameEvent, object data);
		}
}
