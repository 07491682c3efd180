/*
 * Load types, JSON or Service, and events for save loads completing.
 */
using TinyJSON;

namespace Evrivik.Core.SaveSystem
{
		public enum LoadType
		{
				JSON,
				Service
		}

		public enum SaveEvent
		{
				ServiceLoadComplete,
				LocalLoadComplete,
				NewGamesLoadComplete
		}
}
