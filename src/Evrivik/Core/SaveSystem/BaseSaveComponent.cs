/*
 * Base for one saved data set: it registers itself with SaveSystem when constructed and leaves it
 * again on Dispose. Subclasses fill SaveData either from JSON or from a service, and a non-null
 * SaveData is what marks the component loaded. Service loads collect callbacks through
 * LoadFromService and release them through InvokeLoadComplete. A failed request also reaches
 * InvokeLoadComplete, after SaveData has been cleared.
 */
using System;
using Evrivik.Core.Debugging;
using PlayFab;

namespace Evrivik.Core.SaveSystem
{
	public abstract class BaseSaveComponent
	{
		protected Action loadComplete;

		protected BaseSaveComponent()
		{
			SaveSystem.RegisterSaveComponent(this);
		}

		public abstract string SaveFileName { get; }

		public abstract IComparable SaveType { get; }

		public abstract LoadType LoadType { get; }

		protected abstract Type SaveFileType { get; }

		public ISerializedData SaveData { get; protected set; }

		public bool IsLoaded
		{
			get { return SaveData != null; }
		}

		public abstract bool LoadFromJSON(string jsonString);

		public virtual void LoadFromService(Action callback)
		{
			loadComplete += callback;
		}

		public virtual void UpdateSaveData()
		{
		}

		public void Dispose()
		{
			SaveSystem.UnregisterSaveComponent(this);
		}

		internal void CreateNewSaveData()
		{
			// Passing true allows a non-public constructor; a type that does not implement
			// ISerializedData leaves SaveData null.
			SaveData = Activator.CreateInstance(SaveFileType, true) as ISerializedData;
		}

		protected T ConvertJsonToObject<T>(string jsonString)
		{
			if (string.IsNullOrEmpty(jsonString))
			{
				return default(T);
			}
			return TinyJSON.JSON.Load(jsonString).Make<T>();
		}

		protected void InvokeLoadComplete()
		{
			Action callback = loadComplete;
			loadComplete = null;
			callback?.Invoke();
		}

		protected void OnServiceLoadFailure(PlayFabError error)
		{
			DebugTools.LogError(error.GenerateErrorReport());
			SaveData = null;
			InvokeLoadComplete();
		}
	}
}
