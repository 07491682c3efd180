/*
 * Counter kinds: flat amount, current flat, max owned ratio, random not placed.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum CounterTypeEnum
	{
		FlatAmount,
		CurrentFlat,
		MaxOwnedRatio,
		RandomNotPlaced
	}
}
