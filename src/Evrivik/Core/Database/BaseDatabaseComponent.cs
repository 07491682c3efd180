/*
 * Base for database tables loaded from JSON or from a service. Each instance registers itself with
 * DatabaseLoader unless it is constructed with false. A load counts as successful when Data is
 * non-null, and callbacks added through LoadFromService run when the load completes.
 */
using System;
using Evrivik.Core.Events;
using PlayFab.ClientModels;
using Evrivik.Core.Debugging;
using PlayFab;

namespace Evrivik.Core.Database
{
    public abstract class BaseDatabaseComponent
    {
        public abstract string Filename { get; }

        public abstract SaveSystem.LoadType LoadType { get; }

        protected abstract Type DataType { get; }

        public Action LoadComplete { get; set; }

        public bool IsLoaded
        {
            get
            {
                return Data != null;
            }
        }

        public IDatabaseData Data { get; protected set; }

        public BaseDatabaseComponent (bool register = true)
        {
            if (register)
            {
                DatabaseLoader.RegisterDatabaseComponent(this);
            }
        }

        public abstract bool LoadFromJSON(string jsonString);

        public virtual void LoadFromService(Action callback)
        {
            LoadComplete += callback;
        }

        public void CreateNewSaveObject()
        {
            // Creates an empty instance of DataType; if that type does not implement
            // IDatabaseData, the as cast leaves Data null.
            Data = Activator.CreateInstance(DataType) as IDatabaseData;            
        }

        public void Upgrade()
        {
        }

        protected T ConvertJsonToObject<T>(string jsonString)
        {
            // Null or empty input yields default(T), which is null for reference types and makes
            // the later verification fail.
            if (string.IsNullOrEmpty(jsonString))
            {
                return default(T);
            }
            return TinyJSON.JSON.Load(jsonString).Make<T>(); 
        }

        protected virtual void VerifyData<T>(T typedData)
        {
            if (Data == null || typedData == null)
            {
                Data = null;
            }
        }

        protected void InvokeLoadComplete()
        {
            // Callbacks are cleared after they run, so the next load starts with no subscribers.
            ActionExtensions.SafeInvoke(LoadComplete);
            LoadComplete = null;
        }

        protected void OnServiceLoadFailure(PlayFabError error)
        {
            DebugTools.LogError (error.GenerateErrorReport ());
            // Clearing Data leaves IsLoaded false, which is how the callbacks can tell that the
            // load failed.
            Data = null;
            ActionExtensions.SafeInvoke(LoadComplete);
        }
    }
}
