/*
 * Card types; CardData resolves vehicle data only for Vehicle.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum CardTypeEnum
	{
		None,
		RCIT,
		Depot,
		Vehicle,
		Park,
		Landmark,
		ModBuilding
	}
}
