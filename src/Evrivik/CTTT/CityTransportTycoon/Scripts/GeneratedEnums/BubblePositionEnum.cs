/*
 * Bubble position values, with BigCenter as the only member.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum BubblePositionEnum
	{
		BigCenter
	}
}
