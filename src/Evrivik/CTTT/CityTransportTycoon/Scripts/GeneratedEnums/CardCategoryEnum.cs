/*
 * Card categories, from RCIT through commuter and goods to modular buildings.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum CardCategoryEnum
	{
		RCIT,
		Commuter,
		Goods,
		Parks,
		Landmarks,
		ModularBuildings
	}
}
