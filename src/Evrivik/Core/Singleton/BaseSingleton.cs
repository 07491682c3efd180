/*
 * Per-type lazy singleton: Instance creates T on first access through its parameterless
 * constructor, public or not, without initializing it. DestroyInstance clears the static reference
 * before calling DestroySingleton, so a later Instance access builds a fresh object.
 */
using Evrivik.Core.Utils;

namespace Evrivik.Core.Singleton
{
    public abstract class BaseSingleton<T> : ISingleton where T : BaseSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                Instantiate();
                return instance;
            }
        }

        public static void Instantiate()
        {
            if (instance == null)
            {
                // A T that has no parameterless constructor makes this throw.
                instance = (T)System.Activator.CreateInstance(typeof(T), true);
            }
        }

        public static void InstantiateAndInitialize()
        {
            Instantiate();
            // Initialize runs once per instance, provided overrides call the base method so that
            // IsInitialized gets set.
            if (!instance.IsInitialized)
            {
                instance.Initialize();
            }
        }

        public static void DestroyInstance()
        {
            if (instance != null)
            {
                T destroyed = instance;
                instance = null;
                destroyed.DestroySingleton();
            }
        }

        public bool IsInitialized { get; private set; }

        protected static UpdateRunner UpdateRunner => UpdateRunner.Instance;

        public virtual void Initialize()
        {
            IsInitialized = true;
        }

        public virtual void DestroySingleton()
        {
            IsInitialized = false;
        }

        protected static void Destroy(UnityEngine.Object target)
        {
            UnityEngine.Object.Destroy(target);
        }
    }
}
