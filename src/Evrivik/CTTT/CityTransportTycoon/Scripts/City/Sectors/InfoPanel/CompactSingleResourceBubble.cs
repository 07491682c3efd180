/*
 * Fills a compact bubble for one resource: the body and arrow follow the transfer direction, the
 * icon follows the resource type, and a click raises onPress.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.Debugging;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
	public class CompactSingleResourceBubble : BaseResourceBubble, IPointerClickHandler
	{
		[SerializeField]
		private BubbleImageSet bubbleImageComponents;
		
		[SerializeField]
		private Image arrow;
		
		[SerializeField]
		private Image icon;

		public void SetValue(Sector.TransferWay transferWay, ResourceTypeEnum resourceType)
		{
			if (transferWay == Sector.TransferWay.Consume)
			{
				bubbleImageComponents.SetSpriteSet(consumeSprites);
				arrow.sprite = CityResourceIconReference.ConsumeArrowIcon;
			}
			else if (transferWay == Sector.TransferWay.Produce)
			{
				bubbleImageComponents.SetSpriteSet(produceSprites);
				arrow.sprite = CityResourceIconReference.ProduceArrowIcon;
			}
			else
			{
				DebugTools.LogError("[CompactResourceBubble] - cannot set sprites for a TransferWay of Auto");
			}
			
			icon.sprite = CityResourceIconReference.GetBasicResourceIcon(resourceType);
		}
		
		public void OnPointerClick(PointerEventData eventData)
		{
			onPress.SafeInvoke();
		}
	}
}
