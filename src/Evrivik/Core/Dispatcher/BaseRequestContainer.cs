/*
 * Abstract queued request that dispatchers run with Dispatch and match against already queued
 * requests through Equals.
 */
namespace Evrivik.Core.Dispatcher
{
	public abstract class BaseRequestContainer
	{
        public abstract bool IsUpdateable { get; }

        public abstract void Dispatch();

        public abstract override bool Equals(object obj);

        public abstract override int GetHashCode();
    }
}
