/*
 * Plays a click sound on each pointer click on the Toggle on the same object. It uses the bank's
 * category tab clip unless another clip is assigned.
 */
using Evrivik.Core.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
	[RequireComponent(typeof(Toggle))]
	public class ToggleClickAudioComponent : MonoBehaviour, IPointerClickHandler
	{
		[Header("(None => default values)")]
		[SerializeField] private AudioClip clickSound = null;

		private Toggle toggle;

		public void OnEnable()
		{
			toggle = GetComponent<Toggle>();

			if (clickSound == null)
			{
				clickSound = SoundBank.LoadedSoundBank.CategoryTabClick;
			}
		}

		public void OnDisable()
		{
			if (toggle == null)
			{
				return;
			}
		}

		/// <summary>
		/// Sounds on each pointer click whether or not the toggle is interactable or changes state;
		/// changes made by keyboard or code make no sound.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			AudioManager.Instance.PlaySFXSound(clickSound);
		}
	}
}
