/*
 * Static publish/subscribe hub keyed by enum type: Register files an observer under each given
 * enum type, and Dispatch passes an event and optional data to the observers filed under the
 * event's runtime enum type. Logging goes through functions set by SetDebugFunctions, which by
 * default do nothing.
 */
using System;
using System.Collections.Generic;

namespace Evrivik.Core.Events
{
	public static class EventRelay
	{
		private static readonly Dictionary<Type, List<IEventObserver>> observersByType = new Dictionary<Type, List<IEventObserver>>();

		private static Action<string> log = message => { };
		private static Action<string> logError = message => { };

		public static void SetDebugFunctions(Action<string> logFunction, Action<string> logErrorFunction)
		{
			log = logFunction;
			logError = logErrorFunction;
		}

		public static void Register(IEventObserver observer, params Type[] eventTypes)
		{
			foreach (Type eventType in eventTypes)
			{
				// A non-enum type is reported through logError and skipped, while the remaining
				// types in the same call are still registered.
				if (!eventType.IsEnum)
				{
					logError($"EventRelay: {observer.GetType().Name} registered for {eventType.Name}, which is not an event enum");
					continue;
				}

				if (!observersByType.TryGetValue(eventType, out List<IEventObserver> observers))
				{
					observers = new List<IEventObserver>();
					observersByType.Add(eventType, observers);
				}

				// Registering an observer twice for one type keeps a single entry, so it receives
				// each event once.
				if (!observers.Contains(observer))
				{
					observers.Add(observer);
				}
			}
		}

		public static void Unregister(IEventObserver observer, params Type[] eventTypes)
		{
			foreach (Type eventType in eventTypes)
			{
				if (observersByType.TryGetValue(eventType, out List<IEventObserver> observers))
				{
					observers.Remove(observer);
				}
			}
		}

		public static void UnregisterFromAll(IEventObserver observer)
		{
			foreach (List<IEventObserver> observers in observersByType.Values)
			{
				observers.Remove(observer);
			}
		}

		public static void Dispatch<T>(T gameEvent, object data = null) where T : struct, Enum
		{
			Dispatch((Enum)gameEvent, data);
		}

		public static void Dispatch(Enum gameEvent, object data = null)
		{
			log($"EventRelay: {gameEvent.GetType().Name}.{gameEvent}");

			if (!observersByType.TryGetValue(gameEvent.GetType(), out List<IEventObserver> observers))
			{
				return;
			}

			// Looping over a snapshot lets handlers register or unregister during dispatch; the
			// Contains check skips anyone removed mid-dispatch, and observers added mid-dispatch
			// wait for the next event.
			foreach (IEventObserver observer in observers.ToArray())
			{
				if (!observers.Contains(observer))
				{
					continue;
				}

				observer.HandleEvent(gameEvent, data);
			}
		}
	}
}
