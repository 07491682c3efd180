/*
 * Currencies: coin, credit and dollar; CardData stores one as its upgrade currency.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum CurrencyTypeEnum
	{
		Coin,
		Credit,
		Dollar
	}
}
