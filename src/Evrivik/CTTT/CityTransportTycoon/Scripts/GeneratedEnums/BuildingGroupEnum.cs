/*
 * Building group values, with None as the only member.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum BuildingGroupEnum
	{
		None
	}
}
