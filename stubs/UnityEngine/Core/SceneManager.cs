// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registers with Engine.RegisterScene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        internal int Handle
        {
            get { return handle; }
        }

        public string name
        {
            get { return SceneManager.Data(handle)?.name; }
        }

        public bool isLoaded
        {
            get { return SceneManager.Data(handle)?.loaded ?? false; }
        }

        public GameObject[] GetRootGameObjects()
        {
            // There is no isLoaded check here, unlike Unity, which throws an ArgumentException
            // when asked for the root objects of a scene that is not loaded.
            int self = handle;
            return Engine.LiveGameObjects().Where(go => go.transform.parent == null && go.sceneHandle == self).ToArray();
        }

        public bool Equals(Scene other)
        {
            return handle == other.handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && Equals(scene);
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            internal string name;
            internal bool loaded;
            internal int buildIndex;
        }

        internal const int DontDestroyOnLoadHandle = -1;
        private static readonly Dictionary<int, SceneData> scenes = new Dictionary<int, SceneData>();
        private static int nextHandle;
        private static int activeHandle;
        private static int loadingHandle;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;

        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData Data(int handle)
        {
            if (handle == DontDestroyOnLoadHandle && !scenes.ContainsKey(handle))
            {
                scenes[handle] = new SceneData { name = "DontDestroyOnLoad", loaded = true, buildIndex = -1 };
            }
            return scenes.TryGetValue(handle, out SceneData data) ? data : null;
        }

        /// <summary>The scene a new object belongs to: the one being built, else the active one.</summary>
        internal static int HandleForNewObjects()
        {
            return loadingHandle != 0 ? loadingHandle : GetActiveScene().Handle;
        }

        private static int NewScene(string name)
        {
            int handle = ++nextHandle;
            scenes[handle] = new SceneData { name = name, loaded = false, buildIndex = Engine.sceneBuilders.Keys.ToList().IndexOf(name) };
            if (name == "")
            {
                scenes[handle].loaded = true;
            }
            return handle;
        }

        public static Scene GetActiveScene()
        {
            if (activeHandle == 0)
            {
                // In Unity the active scene at start is a real scene from the build; here the
                // first call invents an unnamed scene that already counts as loaded.
                activeHandle = NewScene("");
            }
            return new Scene(activeHandle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            Scene previous = new Scene(activeHandle);
            activeHandle = scene.Handle;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(scenes.FirstOrDefault(s => s.Key > 0 && s.Value.loaded && s.Value.name == name).Key);
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Builds the scene at the start of the next frame with the builder registered for its name.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.sceneBuilders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            operation.activate = () => Load(sceneName, build, mode, operation);
            Engine.Defer(() =>
            {
                operation.progress = 0.9f;
                if (operation.allowSceneActivation)
                {
                    operation.activate();
                }
            });
            return operation;
        }

        private static void Load(string sceneName, Action build, LoadSceneMode mode, AsyncOperation operation)
        {
            if (operation.isDone)
            {
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (int handle in scenes.Keys.Where(h => h > 0 && scenes[h].loaded).ToArray())
                {
                    Unload(handle);
                }
            }
            int sceneHandle = NewScene(sceneName);
            int previousLoading = loadingHandle;
            loadingHandle = sceneHandle;
            try
            {
                build();
            }
            finally
            {
                loadingHandle = previousLoading;
            }
            scenes[sceneHandle].loaded = true;
            Scene scene = new Scene(sceneHandle);
            if (mode == LoadSceneMode.Single || activeHandle == 0 || !scenes[activeHandle].loaded)
            {
                SetActiveScene(scene);
            }
            sceneLoaded?.Invoke(scene, mode);
            operation.Complete();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        /// <summary>Destroys the scene's objects at the start of the next frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unity refuses to unload the last loaded scene; here that scene is unloaded too,
            // leaving no active scene until GetActiveScene next invents an unnamed one.
            if (!scene.isLoaded)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            Engine.Defer(() =>
            {
                Unload(scene.Handle);
                operation.Complete();
            });
            return operation;
        }

        private static void Unload(int handle)
        {
            if (!scenes[handle].loaded)
            {
                return;
            }
            foreach (GameObject go in new Scene(handle).GetRootGameObjects())
            {
                Engine.DestroyNow(go);
            }
            scenes[handle].loaded = false;
            if (activeHandle == handle)
            {
                activeHandle = scenes.Keys.FirstOrDefault(h => h > 0 && scenes[h].loaded);
            }
            sceneUnloaded?.Invoke(new Scene(handle));
        }
    }
}
