/*
 * A state machine state with Enter, Execute and Exit.
 */
namespace Evrivik.Core.StateMachine
{
	public interface IState
	{
		void Enter();

		void Exit();

		void Execute();
	}
}
