/*
 * Singleton contract: Initialize, an IsInitialized flag and DestroySingleton.
 */
namespace Evrivik.Core.Singleton
{
    public interface ISingleton
    {
        bool IsInitialized { get; }

        void Initialize();

        void DestroySingleton();
    }
}
