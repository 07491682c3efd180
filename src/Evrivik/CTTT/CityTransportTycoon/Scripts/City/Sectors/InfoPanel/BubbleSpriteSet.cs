/*
 * Serializable pair of sprites, one for a bubble's body and one for its point.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
	using System;
	using UnityEngine;

	[Serializable]
	public struct BubbleSpriteSet
	{
		public Sprite body;
		public Sprite point;
	}
}
