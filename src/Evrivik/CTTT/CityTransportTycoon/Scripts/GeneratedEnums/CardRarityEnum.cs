/*
 * Card rarities from Common to Legendary, plus None.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum CardRarityEnum
	{
		None,
		Common,
		Rare,
		Epic,
		Legendary
	}
}
