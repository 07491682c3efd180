/*
 * Building types: residential, commercial, industrial, touristic, or none.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum BuildingTypeEnum
	{
		None,
		Residential,
		Commercial,
		Industrial,
		Touristic
	}
}
