/*
 * Fills a compact bubble showing two resource icons and raises onPress when clicked. The
 * three-argument SetValues gives both resources one direction: the right arrow is hidden and the
 * body and left arrow take the consume or produce look. The two-argument form marks the left
 * resource as consumed and the right as produced, showing both arrows on the bothSprites body.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.Debugging;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
	public class CompactDoubleResourceBubble : BaseResourceBubble, IPointerClickHandler
	{
		[SerializeField]
		protected BubbleImageSet bubbleImageComponents;
		
		[SerializeField]
		protected Image leftIcon;
		
		[SerializeField]
		protected Image rightIcon;
		
		[SerializeField]
		protected Image leftArrow;
		
		[SerializeField]
		protected Image rightArrow;

		[SerializeField]
		protected BubbleSpriteSet bothSprites;

		public void SetValues(Sector.TransferWay transferWay, ResourceTypeEnum leftResourceType, ResourceTypeEnum rightResourceType)
		{
			// Hidden because one arrow states the shared direction; the other overload shows it
			// again.
			rightArrow.gameObject.SetActive(false);
			
			if (transferWay == Sector.TransferWay.Consume)
			{
				bubbleImageComponents.SetSpriteSet(consumeSprites);
				leftArrow.sprite = CityResourceIconReference.ConsumeArrowIcon;
			}
			else if (transferWay == Sector.TransferWay.Produce)
			{
				bubbleImageComponents.SetSpriteSet(produceSprites);
				leftArrow.sprite = CityResourceIconReference.ProduceArrowIcon;
			}
			else
			{
				DebugTools.LogError("[CompactResourceBubble] - cannot set sprites for a TransferWay of Auto");
			}
			
			leftIcon.sprite = CityResourceIconReference.GetBasicResourceIcon(leftResourceType);
			rightIcon.sprite = CityResourceIconReference.GetBasicResourceIcon(rightResourceType);
		}
		
		public void SetValues(ResourceTypeEnum consumeResourceType, ResourceTypeEnum produceResourceType)
		{
			rightArrow.gameObject.SetActive(true);
			
			leftArrow.sprite = CityResourceIconReference.ConsumeArrowIcon;
			rightArrow.sprite = CityResourceIconReference.ProduceArrowIcon;
			bubbleImageComponents.SetSpriteSet(bothSprites);
			
			leftIcon.sprite = CityResourceIconReference.GetBasicResourceIcon(consumeResourceType);
			rightIcon.sprite = CityResourceIconReference.GetBasicResourceIcon(produceResourceType);
		}
		
		public void OnPointerClick(PointerEventData eventData)
		{
			onPress.SafeInvoke();
		}
	}
}
