/*
 * Pairs a bubble's body and point images so SetSpriteSet swaps both sprites from one
 * BubbleSpriteSet.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
	using System;
	using UnityEngine.UI;
	
	[Serializable]
	public struct BubbleImageSet
	{
		public Image body;
		public Image point;

		public void SetSpriteSet(BubbleSpriteSet spriteSet)
		{
			body.sprite = spriteSet.body;
			point.sprite = spriteSet.point;
		}
	}
}
