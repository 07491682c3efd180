/*
 * Advanced by Tick, which receives the elapsed time as a float.
 */
namespace Evrivik.Core.Time
{
	public interface ITimer
	{
		void Tick(float deltaTime);
	}
}
