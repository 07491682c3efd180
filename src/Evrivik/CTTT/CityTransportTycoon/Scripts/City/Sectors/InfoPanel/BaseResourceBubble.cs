/*
 * Base for resource bubbles: inspector-assigned consume and produce sprite sets, plus the callback
 * a press raises.
 */
using System;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
	public abstract class BaseResourceBubble : MonoBehaviour
	{
		[SerializeField]
		protected BubbleSpriteSet consumeSprites;

		[SerializeField]
		protected BubbleSpriteSet produceSprites;

		public Action onPress;
	}
}
