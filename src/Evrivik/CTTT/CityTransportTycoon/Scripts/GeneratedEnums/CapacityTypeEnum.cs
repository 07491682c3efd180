/*
 * Capacity kinds: commuters, goods, tourists and waste.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum CapacityTypeEnum
	{
		Commuter,
		Goods,
		Tourist,
		Waste
	}
}
