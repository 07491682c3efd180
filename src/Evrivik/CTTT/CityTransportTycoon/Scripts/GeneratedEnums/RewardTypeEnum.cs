/*
 * Reward kinds: coins, credits, a single card or a card pack.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum RewardTypeEnum
	{
		Coin,
		Credit,
		Card,
		CardPack
	}
}
