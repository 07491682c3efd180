/*
 * Displays one vehicle card slot that can show a card, an empty plus placeholder or a lock, and
 * tracks whether the pointer is over it. SetData, ClearCard and LockCard switch between these
 * states, and SetData and ClearCard undo a lock first. When the pointer leaves while the slot is
 * the selected object, a touch is down and a card is present, the slot empties itself and raises
 * onDragged with that card.
 */
using System.Collections;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.Core.InputSystem;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
	public class VehicleSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public delegate void SlotDraggedEventHandler(CardData cardData);
		
		public event SlotDraggedEventHandler onDragged;
		
		public CardData Data { get; private set; }
		/// <summary>
		/// Only LockCard sets this and only UnlockCard clears it; locking hides the icons but
		/// leaves Data as it was.
		/// </summary>
		public bool IsLocked { get; private set; }
		public bool IsHovered { get; private set; }

		[SerializeField] 
		private Image vehicleIcon;
		
		[SerializeField] 
		private Image plusIcon;
		
		[SerializeField] 
		private Image lockIcon;
		
		[SerializeField] 
		private GameObject costParent;
		
		[SerializeField] 
		private Text costText;
		
		private void Awake()
		{
			IsHovered = false;
		}
		
		public void SetData(CardData cardData)
		{
			if (IsLocked)
				UnlockCard();
			
			Data = cardData;
			plusIcon.gameObject.SetActive(false);
			vehicleIcon.gameObject.SetActive(true);
			vehicleIcon.sprite = Data.GetGraphic();
			costText.text = Data.PlacingCost.ToString();
		}
		
		public void SetPrice(int value)
		{
			costText.text = value.ToString();
		}

		public void ClearCard()
		{
			if (IsLocked)
				UnlockCard();
			
			Data = null;
			plusIcon.gameObject.SetActive(true);
			vehicleIcon.gameObject.SetActive(false);
			vehicleIcon.sprite = null;
			costText.text = "0";
		}

		public void LockCard()
		{
			plusIcon.gameObject.SetActive(false);
			vehicleIcon.gameObject.SetActive(false);
			lockIcon.gameObject.SetActive(true);
			costParent.SetActive(false);
			IsLocked = true;
		}
		
		private void UnlockCard()
		{
			lockIcon.gameObject.SetActive(false);
			costParent.SetActive(true);
			IsLocked = false;
		}

		private void DispatchDraggedEvent(CardData cardData)
		{
			onDragged?.Invoke(cardData);
		}
		
		public void OnPointerEnter(PointerEventData data)
		{
			// Cancels a reset still pending from a recent exit, so an exit and re-enter within the
			// same frame leaves IsHovered true; stopping by name matches the coroutine started by
			// name in OnPointerExit.
			StopCoroutine("WaitAndSetIsHoveredToFalse");
			
			IsHovered = true;
		}

		public void OnPointerExit(PointerEventData data)
		{
			StartCoroutine("WaitAndSetIsHoveredToFalse");
			
			var isDragging = EventSystem.current != null
				&& EventSystem.current.currentSelectedGameObject == gameObject;

			if (Data != null && isDragging && InputSystem.TouchCount > 0)
			{
				// The card is cached because ClearCard sets Data to null before listeners are
				// told.
				var tempData = Data;
				ClearCard();
				DispatchDraggedEvent(tempData);
			}
		}
		
		
		private IEnumerator WaitAndSetIsHoveredToFalse()
		{
			yield return new WaitForEndOfFrame();
			IsHovered = false;
		}
	}
}
