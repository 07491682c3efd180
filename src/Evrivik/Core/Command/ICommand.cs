/*
 * Execute takes an optional callback that receives the command, plus any extra data; Kill returns
 * a bool.
 */
using System;

namespace Evrivik.Core.Command
{
		public interface ICommand
		{
				bool WasKilled
				{
						get;
						set;
				}
				void Execute(Action<ICommand> onCommandExecuted = null, params object[] data);
				bool Kill();
		}
}
