/*
 * Builds the objective object that tracks a mission objective's data, chosen by its
 * MissionActionEnum action. Most supported actions get their own subclass, a few get the plain
 * MissionObjective, and the revenue and satisfaction actions pick a global or filtered variant
 * from the goal filter. Any other action logs an error and yields null, so callers must check the
 * result before starting it. Each call returns a new instance that shares the given data object.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Debugging;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective {
    public static class MissionObjectiveFactory {
        public static MissionObjective CreateObjective(MissionObjectiveData data) {
            switch (data.Action) {
                case MissionActionEnum.CollectFromBuilding:
                    return new CollectFromBuildingObjective(data);

                case MissionActionEnum.Tap:
                    return new TapObjective(data);

                case MissionActionEnum.Gather:
                    return new GatherObjective(data);

                case MissionActionEnum.AcquireCard:
                    return new AcquireCardObjective(data);
                    
                case MissionActionEnum.Spend:
                    return new SpendObjective(data);

                case MissionActionEnum.OpenPack:
                    return new OpenPackObjective(data);
                    
                // FixVehicle, Visit, Expand, Send and ReachPopularity get the base class. Its
                // HandleEvent and Stop do nothing and its Start registers for no events, so their
                // progress only moves when other code sets CurrentAmount or calls
                // InitializeCurrentAmount.
                case MissionActionEnum.FixVehicle:
                    return new MissionObjective(data);

                case MissionActionEnum.Place:
                    return new PlaceEntityObjective(data);

                case MissionActionEnum.UpgradeCard:
                    return new UpgradeCardObjective(data);
                    
                case MissionActionEnum.Visit:
                    return new MissionObjective(data);

                case MissionActionEnum.Expand:
                    return new MissionObjective(data);
                    
                case MissionActionEnum.Send:
                    return new MissionObjective(data);

                case MissionActionEnum.ReachCapacity:
                    return new ReachCapacityObjective(data);

                case MissionActionEnum.ReachNeeds:
                    return new ReachNeedsObjective(data);
                    
                case MissionActionEnum.ReachCompany:
                    return new ReachCompanyValueObjective(data);
                    
                case MissionActionEnum.ReachPlayerLevel:
                    return new ReachPlayerLevelObjective(data);

                case MissionActionEnum.ReachPollution:
                    return new ReachPollutionObjective(data);

                case MissionActionEnum.ReachPopularity:
                    return new MissionObjective(data);

                case MissionActionEnum.ReachPopulation:
                    return new ReachPopulationObjective(data);
                    
                case MissionActionEnum.ReachRevenue:
                    // Only a GoalFilter of Any selects the global variant; every other filter
                    // value creates the filtered class, and the satisfaction case below follows
                    // the same rule.
                    if (data.GoalFilter == MissionGoalFilterEnum.Any) {
                        return new ReachGlobalRevenueObjective(data);
                    }
                    return new ReachRevenueObjective(data);
                    
                case MissionActionEnum.ReachSatisfaction:
                    if (data.GoalFilter == MissionGoalFilterEnum.Any) {
                        return new ReachGlobalSatisfactionObjective(data);
                    }
                    return new ReachSatisfactionObjective(data);
                    
                case MissionActionEnum.ReachTransportLine:
                    return new TransportLineCountObjective(data);
                    
                default:
                    // Unlisted actions end up here, and the method returns null after logging.
                    DebugTools.LogError($"{data.Action} is not a valid objective!");
                    break;
            }

            return null;
        }
    }
}
