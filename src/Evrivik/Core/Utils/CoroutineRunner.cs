/*
 * Runs coroutines for static code on a hidden GameObject that is created on first use and kept
 * across scene loads. It can also run an action after a delay measured in scaled seconds.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Evrivik.Core.Utils
{
	public class CoroutineRunner : MonoBehaviour
	{
		private static CoroutineRunner instance;

		private static CoroutineRunner Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("CoroutineRunner") { hideFlags = HideFlags.HideAndDontSave };
					DontDestroyOnLoad(go);
					instance = go.AddComponent<CoroutineRunner>();
				}

				return instance;
			}
		}

		public static Coroutine RunCoroutine(IEnumerator routine)
		{
			return Instance.StartCoroutine(routine);
		}

		public static void StopCoroutine(IEnumerator routine)
		{
			// Null is ignored; stopping only works with the same IEnumerator object that was
			// started.
			if (routine != null)
			{
				((MonoBehaviour)Instance).StopCoroutine(routine);
			}
		}

		public static Coroutine DelayedInvokation(Action action, float delay)
		{
			return RunCoroutine(InvokeAfter(action, delay));
		}

		private static IEnumerator InvokeAfter(Action action, float delay)
		{
			yield return new WaitForSeconds(delay);
			action();
		}
	}
}
