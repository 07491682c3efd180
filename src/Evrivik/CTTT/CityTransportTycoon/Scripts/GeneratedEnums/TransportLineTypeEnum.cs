/*
 * Kinds of transport line; None is the default zero value.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum TransportLineTypeEnum
	{
		None,
		Commuter,
		Goods,
		Tourists
	}
}
