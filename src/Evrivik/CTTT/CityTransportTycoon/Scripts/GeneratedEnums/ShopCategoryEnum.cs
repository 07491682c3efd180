/*
 * Shop categories: cards, coins, credits and bundles.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum ShopCategoryEnum
	{
		Cards,
		Coins,
		Credits,
		Bundle
	}
}
