/*
 * Pairs two SingleResourceBubble children as one widget: the write-only onPress and onRelease
 * properties hand the same callback to both, and SetValues fills both sides.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
	public class DoubleResourceBubble : MonoBehaviour
	{
		[SerializeField]
		private SingleResourceBubble leftBubble;

		[SerializeField]
		private SingleResourceBubble rightBubble;

		public Action<ResourceTypeEnum> onPress
		{
			set
			{
				leftBubble.onPress = value;
				rightBubble.onPress = value;
			}
		}
		
		public Action onRelease
		{
			set
			{
				leftBubble.onRelease = value;
				rightBubble.onRelease = value;
			}
		}
		
		/// <summary>
		/// Both sides share one transfer direction but show their own resource and count.
		/// </summary>
		public void SetValues(Sector.TransferWay transferWay, ResourceTypeEnum leftResourceType, int leftCount, ResourceTypeEnum rightResourceType, int rightCount)
		{
			leftBubble.SetValue(transferWay, leftResourceType, leftCount);
			rightBubble.SetValue(transferWay, rightResourceType, rightCount);
		}
		
		/// <summary>
		/// Fixed layout: the left side is consumed, the right produced.
		/// </summary>
		public void SetValues(ResourceTypeEnum consumeResourceType, int consumeCount, ResourceTypeEnum produceResourceType, int produceCount)
		{
			leftBubble.SetValue(Sector.TransferWay.Consume, consumeResourceType, consumeCount);
			rightBubble.SetValue(Sector.TransferWay.Produce, produceResourceType, produceCount);
		}
	}
}
