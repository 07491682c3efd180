/*
 * Holds states by id and switches between them, exiting the current state before entering the new
 * one.
 */
using System.Collections.Generic;

namespace Evrivik.Core.StateMachine
{
	public class StateMachine<TState, TId> where TState : IState
	{
		private readonly Dictionary<TId, TState> states;

		private TState currentState;
		/// <summary>
		/// Tracks whether any state has been entered, since TState may be a value type.
		/// </summary>
		private bool hasState;

		public StateMachine(int capacity)
		{
			states = new Dictionary<TId, TState>(capacity);
		}

		public TId CurrentStateId { get; private set; }

		public void AddState(TId id, TState state)
		{
			states[id] = state;
		}

		public void SwitchState(TId id)
		{
			if (hasState)
			{
				currentState.Exit();
			}

			// An unknown id throws KeyNotFoundException after the old state has already exited.
			currentState = states[id];
			hasState = true;
			CurrentStateId = id;
			currentState.Enter();
		}
	}
}
