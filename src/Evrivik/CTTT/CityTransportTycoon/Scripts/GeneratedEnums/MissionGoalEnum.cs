/*
 * Mission goal scopes, from any target to specific cards, rarities, infrastructure or seasonal
 * content.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum MissionGoalEnum
	{
		Any,
		Specific,
		CardType,
		Rarity,
		TransportFamily,
		Infrastructure,
		Landmark,
		ModularBuildings,
		Population,
		Pollution,
		Satisfaction,
		Seasonal
	}
}
