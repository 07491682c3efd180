namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
	using System;
	using UnityEngine;

	/// <summary>
	/// The sprites of a resource bubble's body and point, for a <see cref="BubbleImageSet"/>.
	/// </summary>
	[Serializable]
	public struct BubbleSpriteSet
	{
		public Sprite body;
		public Sprite point;
	}
}
