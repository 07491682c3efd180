/*
 * Plays UI feedback sounds for the Button on the same object. A normal click plays the click clip,
 * and a click on a locked or non-interactable button plays the error clip. Clips left empty in the
 * inspector are filled from the shared sound bank on enable. After that they keep the bank clip on
 * later enables.
 */
using Evrivik.Core.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
   [RequireComponent(typeof(Button))]
    public class ButtonClickAudioComponent : MonoBehaviour, IPointerClickHandler
    {
		[Header("(None => default values)")]
		[SerializeField] private AudioClip clickSound = null;
		[SerializeField] private AudioClip errorSound = null;
		
		private Button button = null;
		private LockableButton lockableComponent = null;

		public void OnEnable()
		{
			// Both components are looked up on each enable; LockableButton is optional, and a null
			// result means the lock check is skipped.
			button = GetComponent<Button>();
			lockableComponent = GetComponent<LockableButton>();
			if (clickSound == null)
			{
				clickSound = SoundBank.LoadedSoundBank.ButtonClick;
			}

			if (errorSound == null)
			{
				errorSound = SoundBank.LoadedSoundBank.Error;
			}

			button.onClick.AddListener(OnButtonClick);
		}

		public void OnDisable()
		{
			if (button == null)
			{
				return;
			}

			button.onClick.RemoveListener(OnButtonClick);
		}

		public void OnButtonClick()
		{
			// Reached only through onClick; a LockableButton reporting IsLocked turns the click
			// into the error clip instead of the normal one.
			if (lockableComponent != null && lockableComponent.IsLocked)
			{
				AudioManager.Instance.PlaySFXSound(errorSound);
				return;
			}

			AudioManager.Instance.PlaySFXSound(clickSound);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// Button does not invoke onClick while non-interactable, so this pointer handler is
			// the only path that sounds for those clicks; interactable clicks are left to
			// OnButtonClick so nothing plays twice.
			if (!button.interactable)
			{
				AudioManager.Instance.PlaySFXSound(errorSound);
			}
		}
	}
}
