using System;
using System.Linq;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
    /// <summary>
    /// Counts depots whose transport line has at least one segment. The goal filter can limit this
    /// to one transport family.
    /// </summary>
    public class TransportLineCountObjective : MissionObjective
    {
        readonly Type[] relayEventTypes = {typeof(TransportLineEvent)};
        
        
        public TransportLineCountObjective(MissionObjectiveData data) : base(data) {}

        public override void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is TransportLineEvent)
            {
                TransportLineEvent transportLineEvent = (TransportLineEvent) gameEvent;
                if (transportLineEvent == TransportLineEvent.LineEditComplete)
                {
                    // With the All filter, one edit can change any family, so everything is
                    // recounted from zero. The event payload is not read on this path.
                    if (Data.GoalFilter == MissionGoalFilterEnum.All)
                    {
                        // Special case, we need to re-evaluate all families
                        CurrentAmount = 0;  // Reset, by starting fresh
                        foreach (TransportFamilyEnum family in Enum.GetValues(typeof(TransportFamilyEnum)))
                        {
                            if (Compatible(family))
                            {
                                CurrentAmount +=
                                    BaseSingleton<City.City>.Instance.EntityCollection.GetDepotsByType(family)
                                        .Count(depot => depot.TransportLine.Segments.Count > 0);
                            }
                        }
                    }
                    else // SpecificType
                    {
                        // The payload must be a boxed TransportFamilyEnum for the edited family,
                        // or this cast throws. Edits to other families fail the check below and
                        // leave progress unchanged.
                        TransportFamilyEnum type = (TransportFamilyEnum) data;
                        
                        if (Compatible(type))
                        {
                            // Assigned, not added: the count for the matching family replaces the
                            // previous value.
                            CurrentAmount = BaseSingleton<City.City>.Instance.EntityCollection.GetDepotsByType(type)
                                .Count(depot => Compatible(depot.StaticData.TransportFamily) && depot.TransportLine.Segments.Count > 0);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Called when first active, which only happens during initialization or upon playback end. Must reset state.
        /// </summary>
        public override void Start()
        {
            base.Start();

            EventRelay.Register(this, relayEventTypes);
        }


        /// <summary>
        /// Called when active and mission reaches termination. Must be agnostic of whether currentAmount < amount. This
        /// method does NOT mean the mission was successfully completed, rather forcibly completed to restore previous
        /// mission's value and begin the next mission.
        /// </summary>
        public override void Stop()
        {
            EventRelay.Unregister(this, relayEventTypes);

            base.Stop();
        }


        /// <summary>
        /// Called when the mission playback starts for the first time (not when resuming) this is initialized to the
        /// mission's prerequisite. This means setting it to the wallet's balance, the building's construction value, etc.
        /// </summary>
        protected override void InitializeObjective()
        {
            // 1. Set prerequisite
            InitializeCurrentAmount(
                BaseSingleton<City.City>.Instance.EntityCollection.Depots
                    .Count(depot => Compatible(depot.StaticData.TransportFamily) && depot.TransportLine.Segments.Count > 0)
                );
            
            // 2. let super change it to prerequisite + amount, if the mission wasn't completed
            base.InitializeObjective();
        }


        /// <summary>
        /// With the All filter every family matches. Otherwise the family's mapped filter must
        /// equal the goal filter exactly.
        /// </summary>
        private bool Compatible(TransportFamilyEnum type)
        {
            bool compatible = false;

            if (Data.GoalFilter == MissionGoalFilterEnum.All)
            {
                compatible = true;
            }
            else
            {
                compatible = Data.GoalFilter == type.ToMissionGoalFilter();
            }
            
            return compatible;
        }
    }
}
