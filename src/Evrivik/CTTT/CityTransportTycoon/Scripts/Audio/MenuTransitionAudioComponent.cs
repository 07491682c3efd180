/*
 * Plays an open or close sound when the BaseView on the same object transitions in or out. When no
 * clips are assigned, it falls back to the sound bank's menu clips.
 */
using Evrivik.Core.Audio;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
	[RequireComponent(typeof(BaseView))]
	public class MenuTransitionAudioComponent : MonoBehaviour
    {
		[Header("(None => default values)")]
		[SerializeField] private AudioClip openSound = null;
		[SerializeField] private AudioClip closeSound = null;
		
		private BaseView view = null;

		/// <summary>
		/// The view is fetched here, and OnDisable relies on it being set.
		/// </summary>
		public void OnEnable()
		{
			view = GetComponent<BaseView>();

			if (openSound == null)
			{
				openSound = SoundBank.LoadedSoundBank.MenuOpen;
			}
			if (closeSound == null)
			{
				closeSound = SoundBank.LoadedSoundBank.MenuClose;
			}

			// Subscribed on enable and removed on disable, so a disabled object makes no
			// transition sounds and re-enabling does not double-subscribe.
			view.OnTransitionIn += OnTransitionIn;
			view.OnTransitionOut += OnTransitionOut;
		}

		public void OnDisable()
		{
			view.OnTransitionIn -= OnTransitionIn;
			view.OnTransitionOut -= OnTransitionOut;
		}

		public void OnTransitionIn()
		{
			AudioManager.Instance.PlaySFXSound(openSound);
		}

		public void OnTransitionOut()
		{
			AudioManager.Instance.PlaySFXSound(closeSound);
		}
	}
}
