/*
 * Tracks a capacity goal as the number of depots whose transport line MaxCapacity is at least
 * GoalCriteria, limited to the depot card type chosen by the mission's GoalFilter.
 * SetCurrentGoalAmount maps GoalFilter to a CardFilterEnum and gets the count from
 * GetCountOfDepotsMeetingCriteriaForDepotType. That helper filters the city's depots through
 * GetAllDepotsByCardFilter and tests each line's capacity. The count goes to
 * InitializeCurrentAmount. Start registers for TransportLineEvent through EventRelay, and each
 * MaxCapacityChanged event triggers a full recount over every depot.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
	public class ReachCapacityObjective : MissionObjective, IEventObserver
	{
		public ReachCapacityObjective(MissionObjectiveData data) : base(data)
		{
		}

		public override void Start()
		{
			base.Start();
			// Registration comes after base.Start, and Stop unregisters the same event type before
			// base.Stop, so capacity recounts only happen while the objective is started.
			EventRelay.Register(this, new[]
			{
				typeof(TransportLineEvent)
			});
		}

		public override void Stop()
		{
			EventRelay.Unregister(this, new[]
			{
				typeof(TransportLineEvent)
			});
			base.Stop();
		}

		protected override void InitializeObjective()
		{
			// Extra-objective setup runs before the first count, and base initialization runs
			// last, after the current amount has been set from live depot data.
			InitializeExtraObjective();
			SetCurrentGoalAmount();
			base.InitializeObjective();
		}

		private void SetCurrentGoalAmount()
		{
			int actualCount;
			// Each supported GoalFilter maps to the CardFilterEnum of the same vehicle kind, and
			// None maps to CardFilterEnum.None, which counts depots of every type.
			switch (Data.GoalFilter)
			{
				// Plane, ship and space filters have no depot mapping, so they log an error and
				// record zero, as does any unlisted filter in the default branch.
				case MissionGoalFilterEnum.PassPlane:
				case MissionGoalFilterEnum.PassShip:
				case MissionGoalFilterEnum.PassSpace:
					DebugTools.LogError("Trying to activate mission with non implemented transport type.");
					actualCount = 0;
					break;
				case MissionGoalFilterEnum.Amphi:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.Amphi);
					break;
				case MissionGoalFilterEnum.BoxCarTrain:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.BoxCargoTrain);
					break;
				case MissionGoalFilterEnum.BoxTruck:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.BoxTruck);
					break;
				case MissionGoalFilterEnum.Bus:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.Bus);
					break;
				case MissionGoalFilterEnum.CommTrain:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.CommTrain);
					break;
				case MissionGoalFilterEnum.ContainerTrain:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.ContainerTrain);
					break;
				case MissionGoalFilterEnum.DistanceTrain:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.DistanceTrain);
					break;
				case MissionGoalFilterEnum.FlatbedTruck:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.FlatbedTruck);
					break;
				case MissionGoalFilterEnum.None:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.None);
					break;
				case MissionGoalFilterEnum.Limo:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.Limo);
					break;
				case MissionGoalFilterEnum.RefrigeratedTruck:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.RefrigeratedTruck);
					break;
				case MissionGoalFilterEnum.SteamTrain:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.SteamTrain);
					break;
				case MissionGoalFilterEnum.SuspensionTruck:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.SuspensionTruck);
					break;
				case MissionGoalFilterEnum.Tram:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.Tram);
					break;
				case MissionGoalFilterEnum.TwoDecker:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.TwoDecker);
					break;
				case MissionGoalFilterEnum.Waste:
					actualCount = GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum.Waste);
					break;
				default:
					DebugTools.LogError("Unrecognized Capacity mission goal.");
					actualCount = 0;
					break;
			}
			InitializeCurrentAmount(actualCount);
		}

		private List<Depot> GetAllDepotsByCardFilter(CardFilterEnum cardFilter)
		{
			var allDepotsList = City.City.Instance.EntityCollection.Depots;
			var filteredDepotsList = new List<Depot>();
			foreach (var depot in allDepotsList)
			{
				// CardFilterEnum.None acts as a wildcard that keeps every depot; otherwise only
				// depots whose card data carries exactly this filter are kept.
				if (depot.StaticData.CardData.CardFilter == cardFilter || cardFilter == CardFilterEnum.None)
				{
					filteredDepotsList.Add(depot);
				}
			}
			return filteredDepotsList;
		}

		private int GetCountOfDepotsMeetingCriteriaForDepotType(CardFilterEnum depotCardFilter)
		{
			var filteredDepotsList = GetAllDepotsByCardFilter(depotCardFilter);
			var count = 0;
			foreach (var depot in filteredDepotsList)
			{
				// The threshold is inclusive. With GoalCriteria 50 and filtered lines of capacity
				// 40, 50 and 80, the count is 2.
				if (depot.TransportLine.MaxCapacity >= GoalCriteria)
				{
					++count;
				}
			}
			return count;
		}

		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is TransportLineEvent)
			{
				switch ((TransportLineEvent)gameEvent)
				{
					case TransportLineEvent.MaxCapacityChanged:
						SetCurrentGoalAmount();
						break;
				}
			}
			// Every event, whether or not it caused a recount, is forwarded to the base handler
			// afterwards.
			base.HandleEvent(gameEvent, data);
		}
	}
}
