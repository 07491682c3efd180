/*
 * Events for a command finishing its execution or being killed.
 */
namespace Evrivik.Core.Command
{
		public enum CommandCenterEvents
		{
				CommandExecutionCompleted,
				CommandKilled
		}
}
