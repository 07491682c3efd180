/*
 * Events for database loads completing from different sources, and ForceUpdate.
 */
namespace Evrivik.Core.Database
{
		public enum DatabaseEvent
		{
				ServiceVersionLoadComplete,
				JsonServiceLoadComplete,
				SystemServiceLoadComplete,
				LocalLoadComplete,
				NewDatabaseLoadComplete,
				ForceUpdate
		}
}
