/*
 * Actions a mission can be built on, from placing items and acquiring cards to reaching thresholds
 * such as population, revenue or transport lines.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum MissionActionEnum
	{
		Place,
		AcquireCard,
		OpenPack,
		UpgradeCard,
		CollectFromBuilding,
		Tap,
		Send,
		Gather,
		Spend,
		Visit,
		Expand,
		FixVehicle,
		ReachCapacity,
		ReachCompany,
		ReachNeeds,
		ReachPlayerLevel,
		ReachPollution,
		ReachPopularity,
		ReachPopulation,
		ReachRevenue,
		ReachSatisfaction,
		ReachTransportLine
	}
}
