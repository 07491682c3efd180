/*
 * Tracks how many depots of the goal's transport family have transport line satisfaction at or
 * above GoalCriteria. Initialization collects the satisfaction of each matching depot for
 * SetStartingExtraGoal, then calls CountObjective with TransportFamilyEnum.None to force a full
 * count. After Start registers for TransportLineEvent, each LineEditComplete event recounts, with
 * the event data cast to TransportFamilyEnum.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
	public class ReachSatisfactionObjective : MissionObjective
	{
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(TransportLineEvent)
		};

		public ReachSatisfactionObjective(MissionObjectiveData data) : base(data)
		{
		}

		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is TransportLineEvent)
			{
				switch ((TransportLineEvent)gameEvent)
				{
					case TransportLineEvent.LineEditComplete:
						// The payload is unboxed to TransportFamilyEnum, so the event must carry a
						// value of that enum type.
						CountObjective((TransportFamilyEnum)data);
						break;
				}
			}
		}

		public override void Start()
		{
			base.Start();
			EventRelay.Register(this, relayEventTypes);
		}

		public override void Stop()
		{
			EventRelay.Unregister(this, relayEventTypes);
			base.Stop();
		}

		protected override void InitializeObjective()
		{
			InitializeExtraObjective();
			CountObjective(TransportFamilyEnum.None);
			base.InitializeObjective();
		}

		protected override void InitializeExtraObjective()
		{
			List<int> depotsSatisfactions = new List<int>();
			ReadOnlyCollection<Depot> depotsList = City.City.Instance.EntityCollection.Depots;
			foreach (var depot in depotsList)
			{
				// Only depots whose family converts to the goal filter contribute satisfaction
				// values to the extra goal list.
				if (Data.GoalFilter == depot.StaticData.TransportFamily.ToMissionGoalFilter())
				{
					depotsSatisfactions.Add(depot.SaveData.TransportLine.GetSatisfaction());
				}
			}
			SetStartingExtraGoal(depotsSatisfactions);
			base.InitializeExtraObjective();
		}

		private void CountObjective(TransportFamilyEnum family)
		{
			// A recount happens only when the edited family matches the goal filter or is None;
			// edits to other families leave CurrentAmount unchanged.
			if (Data.GoalFilter == family.ToMissionGoalFilter() || family == TransportFamilyEnum.None)
			{
				int results = 0;
				ReadOnlyCollection<Depot> depotsList =
					City.City.Instance.EntityCollection.Depots;
				foreach (var depot in depotsList)
				{
					// The threshold is inclusive. With GoalCriteria 70 and matching lines at
					// satisfaction 65, 70 and 90, results is 2.
					if (Data.GoalFilter == depot.StaticData.TransportFamily.ToMissionGoalFilter() &&
						depot.SaveData.TransportLine.GetSatisfaction() >= GoalCriteria)
					{
						++results;
					}
				}
				InitializeCurrentAmount(results);
			}
		}
	}
}
