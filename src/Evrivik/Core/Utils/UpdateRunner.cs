/*
 * Calls registered actions every frame from a hidden GameObject that is created on first use and
 * kept across scenes; each action is registered at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrivik.Core.Utils
{
	public class UpdateRunner : MonoBehaviour
	{
		private static UpdateRunner instance;

		private readonly List<Action> actions = new List<Action>();

		public static UpdateRunner Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("UpdateRunner") { hideFlags = HideFlags.HideAndDontSave };
					DontDestroyOnLoad(go);
					instance = go.AddComponent<UpdateRunner>();
				}

				return instance;
			}
		}

		public void Register(Action action)
		{
			if (!actions.Contains(action))
			{
				actions.Add(action);
			}
		}

		public void Unregister(Action action)
		{
			actions.Remove(action);
		}

		private void Update()
		{
			foreach (Action action in actions.ToArray())
			{
				// Iterates a snapshot but skips actions that were unregistered earlier in the same
				// frame.
				if (actions.Contains(action))
				{
					action();
				}
			}
		}
	}
}
