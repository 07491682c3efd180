/*
 * Wraps optional enter, exit and execute delegates. Each method skips a null delegate, so the
 * parameterless constructor yields a state that does nothing.
 */
using System;

namespace Evrivik.Core.StateMachine
{
	public class State : IState
	{
		private readonly Action onEnter;
		private readonly Action onExit;
		private readonly Action onExecute;

		public State()
		{
		}

		public State(Action onEnter, Action onExit, Action onExecute)
		{
			this.onEnter = onEnter;
			this.onExit = onExit;
			this.onExecute = onExecute;
		}

		public void Enter()
		{
			onEnter?.Invoke();
		}

		public void Exit()
		{
			onExit?.Invoke();
		}

		public void Execute()
		{
			onExecute?.Invoke();
		}
	}
}
