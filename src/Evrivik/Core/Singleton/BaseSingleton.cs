using Evrivik.Core.Utils;

namespace Evrivik.Core.Singleton
{
    /// <summary>
    /// Base of the plain (non-MonoBehaviour) singletons: one instance per type, built on first use.
    /// </summary>
    public abstract class BaseSingleton<T> : ISingleton where T : BaseSingleton<T>
    {
        private static T instance;

        #region Static access

        /// <summary>
        /// The instance, built on first access; it is initialized by Initialize or InstantiateAndInitialize.
        /// </summary>
        public static T Instance
        {
            get
            {
                Instantiate();
                return instance;
            }
        }

        /// <summary>
        /// Builds the instance unless one already exists.
        /// </summary>
        public static void Instantiate()
        {
            if (instance == null)
            {
                instance = (T)System.Activator.CreateInstance(typeof(T), true);
            }
        }

        /// <summary>
        /// Builds the instance if needed, then initializes it unless it already is.
        /// </summary>
        public static void InstantiateAndInitialize()
        {
            Instantiate();
            if (!instance.IsInitialized)
            {
                instance.Initialize();
            }
        }

        /// <summary>
        /// Lets the instance clean up, then forgets it.
        /// </summary>
        public static void DestroyInstance()
        {
            if (instance != null)
            {
                T destroyed = instance;
                instance = null;
                destroyed.DestroySingleton();
            }
        }

        #endregion

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// The runner that calls registered actions every frame.
        /// </summary>
        protected static UpdateRunner UpdateRunner => UpdateRunner.Instance;

        public virtual void Initialize()
        {
            IsInitialized = true;
        }

        public virtual void DestroySingleton()
        {
            IsInitialized = false;
        }

        /// <summary>
        /// Destroys an engine object owned by the singleton.
        /// </summary>
        protected static void Destroy(UnityEngine.Object target)
        {
            UnityEngine.Object.Destroy(target);
        }
    }
}
