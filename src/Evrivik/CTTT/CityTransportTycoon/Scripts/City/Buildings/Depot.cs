/*
 * Runs a depot that owns one transport line, keeps the vehicle objects on it in step with the
 * saved vehicle list, and earns coins over time from ticket revenue. SetSaveData links the saved
 * line back to this depot. Registration in Start and unregistration in OnDestroy bracket the relay
 * events that trigger coin updates and notification refreshes. Coins grow at CurrentRevenue per
 * elapsed second since LastCoinUpdateTime, capped at MaxCoinCount, and CollectCoins moves whole
 * coins to the wallet. Many methods only raise bubbleFlagsNeedsUpdate, so the notification panels
 * are recomputed at most once per frame in Update.
 */
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.Core.Time;
using Evrivik.Core.Types;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Bubbles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Pathfinding;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Payload;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Particles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings
{
	public class Depot : CityEntity, IEventObserver
	{
		private CoinGenPanel coinPanel;
		private DepotProblemPanel problemPanel;
		/// <summary>
		/// Event types registered in Start and unregistered with the same array in OnDestroy, so
		/// both calls always cover the same set.
		/// </summary>
		private readonly Type[] relayEventTypes = { typeof(CoinGenerationEvent), typeof(CityStateEvent), typeof(TransportLineResolutionEvents) };
		/// <summary>
		/// Holds the running vehicle spawn coroutine so that a newer spawn pass or OnDestroy can
		/// stop it.
		/// </summary>
		private IEnumerator spawnCoroutine;

		/// <summary>
		/// Dirty flag: set by any change that can alter the notification bubbles and cleared in
		/// Update after one recompute.
		/// </summary>
		private bool bubbleFlagsNeedsUpdate;

		public int MaxCoinCount { get; private set; }
		public List<TransportVehicle> TransportVehicles { get; private set; }
		public TransportLinePathNetwork PathNetwork { get; set; }
		/// <summary>
		/// Raised with the current coin count truncated to int, then the coin cap.
		/// </summary>
		public event Action<int, int> CurrentCoinsUpdated;

		public new DepotData StaticData => (DepotData) base.StaticData;
		public new DepotSaveData SaveData => (DepotSaveData) base.SaveData;
		public TransportLine TransportLine => SaveData.TransportLine;
		public List<Scripts.Data.StaticData.Vehicles.TransportVehicleData> TransportVehicleDatas => SaveData.TransportVehicleDatas;

		public DepotNotification NotificationFlags => GetAllNotificationFlags();

		public override void SetSaveData(EntitySaveData saveData)
		{
			base.SetSaveData(saveData);
			SaveData.TransportLine.Depot = this;
			// A cap of zero means SetSaveData has not run on this instance yet, so storage is read
			// only on the first assignment; UpgradeEntity refreshes it later.
			if (MaxCoinCount == 0) // First Time
			{
				UpdateMaxCoinCount();
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (SaveData != null)
				ResetVehicles();

			// onClick is cleared before recycling so a reused panel cannot call CollectCoins on
			// this destroyed depot.
			if (coinPanel != null)
			{
				coinPanel.onClick = null;
				CoinGenerationSystem.RecyclePanel(coinPanel);
			}

			if (problemPanel != null)
			{
				DepotProblemPanelManager.Instance.RecyclePanel(problemPanel);
			}

			EventRelay.Unregister(this, relayEventTypes);

			if (spawnCoroutine != null)
			{
				CoroutineRunner.StopCoroutine(spawnCoroutine);
			}
		}

		public void HandleEvent(IComparable gameEvent, object data)
		{
			// Coin Generation Event
			if (gameEvent is CoinGenerationEvent coinEvents)
			{
				switch (coinEvents)
				{
					case CoinGenerationEvent.UpdateCoinCount:
						UpdateCoinCount();
						break;
				}
			}
			// City State Events
			else if (gameEvent is CityStateEvent cityStateEvent)
			{
				switch (cityStateEvent)
				{
					case CityStateEvent.TickTimeUpdated:
						UpdateNotificationFlags();
						break;
				}
			}
			// Transport Line Resolution Events
			else if (gameEvent is TransportLineResolutionEvents transportLineResolutionEvents)
			{
				switch (transportLineResolutionEvents)
				{
					case TransportLineResolutionEvents.NeedsUpdated:
						// The payload names the depot whose line was resolved, so only that depot
						// reacts.
						NeedsResolveObjectivePayload payload = (NeedsResolveObjectivePayload) data;
						if (payload.depot == this)
						{
							TrySetLastCoinUpdateTime();
						}
						break;
				}
			}
			// Card Action Event
			else if (gameEvent is CardActionEvent cardActionEvent)
			{
				switch (cardActionEvent)
				{
					case CardActionEvent.CardSold:
						var cardSold = data as Data.StaticData.Card.CardData;
						foreach (var tvData in TransportVehicleDatas)
							if (tvData.CardData == cardSold) RefreshTransportLineCapacity();
						break;
				}
			}
		}

		public bool HasVehicles()
		{
			return TransportVehicleDatas.Count > 0;
		}

		public void ClearVehicleList(bool refundCards)
		{
			// Each removal is announced and counted before the list is emptied, and the card is
			// refunded only on request. The vehicle objects are hidden, not destroyed.
			foreach (var tVData in TransportVehicleDatas)
			{
				EventRelay.Dispatch(CityEvent.VehicleRemoved, tVData);
				CityManager.CityStats.DecrementVehicleCount(tVData);
				if (refundCards)
					CardInventoryManager.Instance.RefundCard(tVData.CardData);
			}

			HideVehicles();

			TransportVehicleDatas.Clear();
		}

		public void AddVehicleData(Scripts.Data.StaticData.Vehicles.TransportVehicleData vehicle, bool refreshTransportLine = true)
		{
			if (vehicle == null) return;

			TransportVehicleDatas.Add(vehicle);

			// Passing false skips the capacity refresh, so the caller must later call
			// RefreshTransportLineCapacity itself.
			if (refreshTransportLine)
				RefreshTransportLineCapacity();

			bubbleFlagsNeedsUpdate = true;

			EventRelay.Dispatch(CityEvent.VehicleAdded, vehicle);

			CityManager.CityStats.IncrementVehicleCount(vehicle);
		}

		public void ClearTranportLine()
		{
			SaveData.TransportLine.Reset();

			EventRelay.Dispatch(TransportLineEvent.LineEditComplete, StaticData.TransportFamily);

			ResetVehicles();
			bubbleFlagsNeedsUpdate = true;
		}

		public void RefreshTransportLineCapacity()
		{
			// Capacity is rebuilt from zero as the sum of vehicle capacities, e.g. vehicles of 40
			// and 60 give 100. Only this depot's line is then re-resolved.
			TransportLine.MaxCapacity = 0;
			foreach (var tvData in TransportVehicleDatas)
			{
				TransportLine.MaxCapacity += tvData.Capacity;
			}

			EventRelay.Dispatch(TransportLineEvent.MaxCapacityChanged);

			TransportLineResolutionSystem.ResolveTransportLines(new List<TransportLine> { TransportLine });
		}

		public int GetAverageDurability()
		{
			float totalDurability = 0;
			foreach (var tvData in TransportVehicleDatas)
			{
				totalDurability += tvData.Durability;
			}
			return Mathf.RoundToInt(totalDurability / TransportVehicleDatas.Count);
		}

		public int GetPollution()
		{
			int pollution = 0;
			foreach (var tvData in TransportVehicleDatas)
			{
				pollution += tvData.Pollution;
			}

			return pollution;
		}

		public override Color GetSelectionColor()
		{
			SetColorCodeToUse();
			return ColorCodes.LoadedData.GetLineColor(SaveData.ColorCode);
		}

		public override void SetCityTileCollectionPosition(Point gridPosition, bool tweenToNewPosition = false)
		{
			base.SetCityTileCollectionPosition(gridPosition, tweenToNewPosition);
			var position = CenterWorldPos;
			// Panels float at ten times the static height above the depot centre; UpdateCoinCount
			// uses the same formula when it creates the coin panel.
			position.y = StaticData.Height * 10;

			if (coinPanel != null)
				coinPanel.SetPosition(position);

			// The problem panel is created lazily on the first placement and only moved on later
			// calls.
			if (problemPanel == null)
				problemPanel = DepotProblemPanelManager.Instance.CreatePanel();
			problemPanel.SetPosition(position);
		}

		public void UpdatePathNetwork()
		{
			// The network is rebuilt before validation, because IsPathNetworkValid reads the line
			// the network was built from.
			PathNetwork.InitializeNetwork(TransportLine);
			if (!IsPathNetworkValid())
			{
				HideVehicles();
				return;
			}

			UpdateVehicles();
		}

		public bool IsPathNetworkValid()
		{
			// Valid only if the line has segments and one of them touches a tile next to the
			// depot, which is also where vehicles spawn.
			return TransportLine.Segments.Count > 0 && GetClosestTileToDepot() != null;
		}

		public void UpdateVehicles()
		{
			if (!HasVehicles()) return;

			// Spawning and trimming are started first, then every vehicle already in the list is
			// given a start address on the current network.
			AddOrRemoveVehicles();

			foreach (var tv in TransportVehicles)
			{
				StartMovingVehicle(tv);
			}
		}

		public void Load()
		{
			RefreshTransportLineCapacity();

			bubbleFlagsNeedsUpdate = true;
		}

		public void UpdateCoinCount()
		{
			if (SaveData == null)
				return;

			// With no revenue only the timestamp moves forward, so time spent earning nothing is
			// never paid out once revenue starts.
			if (SaveData.CurrentRevenue == 0)
			{
				UpdateLastCoinUpdatedTime();
				return;
			}

			var elapsed = TimeManager.Instance.CurrentTime - SaveData.LastCoinUpdateTime;
			// Example: 10 stored coins, revenue 0.5 per second and 30 s elapsed give 25. With a
			// cap of 20 that is stored as 20.
			var val = SaveData.CurrentCoinCount + SaveData.CurrentRevenue * (float)elapsed.TotalSeconds;

			var copy = Mathf.Min(val, MaxCoinCount);
			SaveData.CurrentCoinCount = copy;
			UpdateLastCoinUpdatedTime();

			CurrentCoinsUpdated.SafeInvoke((int)SaveData.CurrentCoinCount, MaxCoinCount);

			if (coinPanel == null)
			{
				var position = CenterWorldPos;
				position.y = StaticData.Height * 10;

				coinPanel = CoinGenerationSystem.CreatePanel();
				coinPanel.SetPosition(position);
				// The coin panel is created the first time coins are updated with non-zero
				// revenue, and clicking it collects the coins.
				coinPanel.onClick = () => CollectCoins();
			}

			bubbleFlagsNeedsUpdate = true;
		}

		public void UpdateRevenue()
		{
			// Coins are banked at the old rate before the new revenue is set, so the time already
			// elapsed is not paid at the new price.
			UpdateCoinCount();
			SaveData.CurrentRevenue = CalculateRevenue();
			EventRelay.Dispatch(DepotEvent.RevenueUpdated, SaveData.GetDisplayedRevenue());
		}

		public void CollectCoins(bool playSfx = true)
		{
			UpdateCoinCount();
			// Only whole coins are paid: 7.6 stored pays 7 and leaves 0.6 to keep accruing.
			var coins = Mathf.FloorToInt(SaveData.CurrentCoinCount);
			if (coins > 0)
			{
				Player.Wallet.AddCoins(coins, playSfx);
				SaveData.CurrentCoinCount -= coins;
				bubbleFlagsNeedsUpdate = true;
				EventRelay.Dispatch(DepotEvent.CollectedCoins);
				CurrentCoinsUpdated.SafeInvoke((int)SaveData.CurrentCoinCount, MaxCoinCount);
				ParticleManager.Play(ParticleType.Coins3dAward, transform.position, GetComponent<BoxCollider>());
			}
		}

		public void SetColorCodeToUse()
		{
			// An existing code is claimed again under the first resource the depot carries.
			// Otherwise the first free colour for that resource is taken and stored.
			if (SaveData.HasColorCode())
			{
				// This happens when a loaded line is being assigned
				TransportLineColorUtils.StartUsingColor(StaticData.ResourcesItCanCarry[0], SaveData.ColorCode);
			}
			else
			{
				SaveData.ColorCode = TransportLineColorUtils.GetAndUseFirstAvailableLineColor(StaticData.ResourcesItCanCarry[0]);
			}
		}

		public void ResetColorCode()
		{
			// Releases the colour claimed by SetColorCodeToUse so other lines of the same resource
			// can take it.
			if (SaveData.HasColorCode())
				TransportLineColorUtils.StopUsingColor(StaticData.ResourcesItCanCarry[0], SaveData.ColorCode);
		}

		public int GetCurrentTicketPrice()
		{
			// A stored price of -1 means no price was set, so the vehicles' average default price
			// is used.
			return SaveData.CurrentTicketPrice == -1 ? GetAverageDefaultVehicleTicketPrice() : SaveData.CurrentTicketPrice;
		}

		public void SetCurrentTicketPrice(int currentTicketPrice)
		{
			if (SaveData.CurrentTicketPrice != currentTicketPrice)
			{
				SaveData.CurrentTicketPrice = currentTicketPrice;
				UpdateRevenue();
				EventRelay.Dispatch(InfoPanelEvent.TicketPriceChanged, currentTicketPrice);
			}
		}

		public int GetAverageDefaultVehicleTicketPrice()
		{
			if (TransportVehicleDatas.Count == 0)
				return 0;

			int defaultPrice = 0;
			foreach (var tvData in TransportVehicleDatas)
			{
				defaultPrice += tvData.DefaultPrice;
			}
			// Integer sum divided as float, then rounded: default prices 3 and 5 give 4. No
			// vehicles gives 0.
			return Mathf.RoundToInt(defaultPrice / (float)TransportVehicleDatas.Count);
		}

		public int GetCalculatedLoad()
		{
			// The line's current load is scaled by the price-based multiplier and floored.
			return Mathf.FloorToInt(GetLineLoadMultiplier() * TransportLine.CurrentLoad);
		}

		public void ShowVehicles()
		{
			if (HasVehicles() && IsPathNetworkValid())
			{
				foreach (var tv in TransportVehicles)
				{
					// A vehicle whose current path is no longer on the network is moved to a valid
					// start node, or else to the nearest node, and restarted. The rest are just
					// shown.
					if (!PathNetworkUtil.IsPathValid(tv.MovementController.CurrentPath.GetNodes(), PathNetwork))
					{
						var validAddress = PathNetworkUtil.FindStartingAddress(PathNetwork, tv.transform.position);
						if (validAddress == null)
						{
							var closestPathNode = PathNetworkUtil.FindClosestNode(PathNetwork, tv.transform.position);
							tv.transform.position = CityUtils.IndexToWorld(closestPathNode.NodePosition);
						}
						else
						{
							tv.transform.position = CityUtils.IndexToWorld(validAddress.SourceNode.NodePosition);
						}

						StartMovingVehicle(tv);
					}
					else
					{
						tv.Show();
					}
				}
			}
		}

		public void HideVehicles()
		{
			foreach (var tv in TransportVehicles)
			{
				tv.Hide();
			}
		}

        public void SplitSegment(CityTile tile)
        {
            // After the split, the line's connection status is recomputed from its connected tiles
            // before the line is resolved again.
            TransportLine.SplitSegment(tile);
            var connected = TransportLine.GetConnectedCityTiles();
			TransportLineUtils.UpdateTransportLineConnectionStatus(TransportLine, connected);
			TransportLineResolutionSystem.ResolveTransportLines(new List<TransportLine> { TransportLine });
        }

		public HashSet<CityTile> GetAllRouteTiles()
		{
			if (TransportLine != null)
				return TransportLine.GetCityTiles();
			return new HashSet<CityTile>();
		}

		public bool IsCompatibleWithInfrastructure(InfrastructureCompositeType compositeType)
		{
			// Tram depots need RoadTram, and depots with other groups need AllInfrastructure; the
			// composite must contain that type.
			return compositeType.Contains(GetCompatibleInfrastructureType());
		}

		public override void SetSelected(bool selected)
		{
			// The collider is disabled in InitCollider and enabled only while the depot is
			// selected.
			entityCollider.enabled = selected;
			base.SetSelected(selected);
			bubbleFlagsNeedsUpdate = true;
		}

		public override void UpgradeEntity()
		{
			base.UpgradeEntity();
			// Storage can differ after an upgrade, so the cap is re-read from static data.
			UpdateMaxCoinCount();
		}

		protected override void InitCollider()
		{
			base.InitCollider();
			entityCollider.enabled = false;
		}

		protected override void Awake()
		{
			base.Awake();
			// Both are created in Awake so they exist before SetSaveData, Start or any relay event
			// uses them.
			PathNetwork = new TransportLinePathNetwork();
			TransportVehicles = new List<TransportVehicle>();
		}

		protected virtual void Start()
		{
			EventRelay.Register(this, relayEventTypes);
		}

		private void Update()
		{
			if (bubbleFlagsNeedsUpdate)
			{
				UpdateNotificationFlags();
				bubbleFlagsNeedsUpdate = false;
			}
		}

		private void UpdateNotificationFlags()
		{
			var mask = DepotNotification.NoNotification;
			var selected = City.Instance.SelectionManager.SelectedEntity;
			// Notifications are gathered only in the overview, building-select and heatmap modes.
			// In other modes both panels receive an empty mask.
			if (InputModeManager.CurrentMode is OverviewInputMode
				|| InputModeManager.CurrentMode is SelectBuildingInputMode
				|| InputModeManager.CurrentMode is HeatmapInputMode)
			{
				mask |= GetAllNotificationFlags();
			}

			if (coinPanel != null)
			{
				coinPanel.UpdateVisibilityFlags(mask);
			}

			if (problemPanel != null)
			{
				// The selected depot hides its problem panel, while its coin panel still follows
				// the mask.
				if (selected != this)
				{
					problemPanel.UpdateVisibilityFlags(mask);
				}
				else
				{
					problemPanel.UpdateVisibilityFlags(DepotNotification.NoNotification);
				}
			}
		}

		/// <summary>
		/// Each Evaluate method returns at most one flag, and they are OR-ed together into the
		/// combined mask.
		/// </summary>
		private DepotNotification GetAllNotificationFlags()
		{
			var returnFlags = DepotNotification.NoNotification;
			returnFlags |= EvaluateNoInfrastruture();
			returnFlags |= EvaluateNoTransportLine();
			returnFlags |= EvaluateNoVehiclesAssigned();
			returnFlags |= EvaluateNoResourcesCarried();
			returnFlags |= EvaluateVehicleBreakdown();
			returnFlags |= EvaluateCoinStorageFill();

			return returnFlags;

		}

		private DepotNotification EvaluateNoInfrastruture()
		{
			switch (GetCompatibleInfrastructureType())
			{
				case InfrastructureCompositeType.Rail:
					// Only rail and road depots can report missing infrastructure. Tram and all
					// other groups return no flag here.
					return (HasInfrastructureConnection(InfrastructureCompositeType.Rail) ? DepotNotification.NoNotification : DepotNotification.NoRails);
				case InfrastructureCompositeType.Road:
					return (HasInfrastructureConnection(InfrastructureCompositeType.Road) ? DepotNotification.NoNotification : DepotNotification.NoRoads);
				default:
					return DepotNotification.NoNotification;
			}
		}

		private DepotNotification EvaluateNoTransportLine()
		{
			if (TransportLine.Segments.Count == 0)
				return DepotNotification.NoTransportLineDrawn;
			return DepotNotification.NoNotification;
		}

		private DepotNotification EvaluateNoVehiclesAssigned()
		{
			if (!HasVehicles())
				return DepotNotification.NoVehiclesAssigned;
			return DepotNotification.NoNotification;
		}

		private DepotNotification EvaluateNoResourcesCarried()
		{
			if (TransportLine.CurrentLoad == 0)
				return DepotNotification.NoResourcesCarried;
			return DepotNotification.NoNotification;
		}

		private DepotNotification EvaluateVehicleBreakdown()
		{
			return DepotNotification.NoNotification;
		}

		private DepotNotification EvaluateCoinStorageFill()
		{
			var returnFlag = DepotNotification.NoNotification;

			int currentCoinCount = (int)SaveData.CurrentCoinCount;
			int storage = StaticData.Storage;
			// CoinGenPercentToShow is a percentage of storage, e.g. 25 with storage 100 gives 25.
			// Then 30 coins flags CoinsAvailable and 100 flags only StorageFull.
			float amountToShow = CityManager.CitySettings.CoinGenPercentToShow * .01f * storage;

			// Full takes precedence over available until we collect it
			if (currentCoinCount >= storage)
			{
				returnFlag |= DepotNotification.StorageFull;
			}
			else if (currentCoinCount >= amountToShow)
			{
				returnFlag |= DepotNotification.CoinsAvailable;
			}

			return returnFlag;
		}

		private InfrastructureCompositeType GetCompatibleInfrastructureType()
		{
			switch (StaticData.InfrastructureGroup)
			{
				case InfrastructureGroupEnum.Rail:
                    return InfrastructureCompositeType.Rail;
				case InfrastructureGroupEnum.Road:
					return InfrastructureCompositeType.Road;
				case InfrastructureGroupEnum.Tram:
					return InfrastructureCompositeType.RoadTram;
				default:
					return InfrastructureCompositeType.AllInfrastructure;
			}
		}

		private float GetLineLoadMultiplier()
		{
			// Checks run from the extremes inwards: the very-low band is tested before low, and
			// very-high before high. Prices between the bands keep a multiplier of 1. With an
			// average of 0, any price of 0 or less falls in the very-low band.
			if (GetCurrentTicketPrice() <= CityManager.CitySettings.VeryLowPriceMarginFactor * GetAverageDefaultVehicleTicketPrice())
			{
				return CityManager.CitySettings.VeryLowPriceLineCapacityAdjustment;
			}
			if (GetCurrentTicketPrice() <= CityManager.CitySettings.LowPriceMarginFactor * GetAverageDefaultVehicleTicketPrice())
			{
				return CityManager.CitySettings.LowPriceLineCapacityAdjustment;
			}
			if (GetCurrentTicketPrice() >= CityManager.CitySettings.VeryHighPriceMarginFactor * GetAverageDefaultVehicleTicketPrice())
			{
				return CityManager.CitySettings.VeryHighPriceLineCapacityAdjustment;
			}
			if (GetCurrentTicketPrice() >= CityManager.CitySettings.HighPriceMarginFactor * GetAverageDefaultVehicleTicketPrice())
			{
				return CityManager.CitySettings.HighPriceLineCapacityAdjustment;
			}

			return 1;
		}

		private float CalculateRevenue()
		{
			if (TransportLine == null || TransportVehicleDatas.Count == 0)
				return 0;

			int ticketPricePerTrip = GetCurrentTicketPrice();
			var load = TransportLine.CurrentLoad;
			// Revenue per second of elapsed time, as consumed by UpdateCoinCount. A price of 4, a
			// load of 30 and a period of 60 give 2.
			var generation = (ticketPricePerTrip * load) / (float)CityManager.CitySettings.CoinGenPeriodLength;
			return generation;
		}

		private CityTile GetClosestTileToDepot()
		{
			if (TransportLine.Segments.Count <= 0) return null;

			// Returns the first neighbour tile that lies on any segment, in the order
			// GetNeighbours yields them.
			var neighbours = GetNeighbours();

			foreach (var tile in neighbours)
			{
				foreach (var segment in TransportLine.Segments)
				{
					if (segment.GetCityTiles().Contains(tile))
					{
						return tile;
					}
				}
			}

			DebugTools.LogError("Depot must always have at least one connected segment");
			return null;
		}

		private void CreateTransportVehicle(Scripts.Data.StaticData.Vehicles.TransportVehicleData data, CityTile spawnTile, int insertionIndex)
		{
			var vehicle = CityUtils.CreateVehicle<TransportVehicle>(data, CityUtils.IndexToWorld(spawnTile.CityIndex));

			SetColorCodeToUse();

			vehicle.transform.position = CityUtils.IndexToWorld(spawnTile.CityIndex);

			// An index inside the list replaces the vehicle there, destroying the old object; an
			// index past the end appends.
			if (insertionIndex < TransportVehicles.Count)
			{
				var old = TransportVehicles[insertionIndex];
				Destroy(old.gameObject);
				TransportVehicles[insertionIndex] = vehicle;
			}
			else
			{
				TransportVehicles.Add(vehicle);
			}

			StartMovingVehicle(vehicle);
		}

		private void ResetVehicles()
		{
			if (HasVehicles())
			{
				foreach (var tv in TransportVehicles)
				{
					if (tv != null) Destroy(tv.gameObject);
				}
				TransportVehicles.Clear();
			}
		}

		private void RemoveVehicle(TransportVehicle vehicle)
		{
			Destroy(vehicle.gameObject);
			TransportVehicles.Remove(vehicle);
		}

		private void StartMovingVehicle(TransportVehicle vehicle)
		{
			var address = PathNetworkUtil.FindStartingAddress(PathNetwork, vehicle.transform.position);
			if (address != null)
				vehicle.InitializeMovement(PathNetwork, address);
		}

		private void AddOrRemoveVehicles()
		{
			var createIndexList = new List<int>();
			for (int i = 0; i < TransportVehicleDatas.Count; i++)
			{
				// Vehicles pair with data by index. A slot is recreated if it is missing or its
				// uid differs, e.g. data uids a, b, c against vehicles a, x mark indexes 1 and 2.
				if ((i >= TransportVehicles.Count) || (TransportVehicleDatas[i].uid != TransportVehicles[i].Data.uid))
				{
					createIndexList.Add(i);
				}
			}

			var spawnTile = GetClosestTileToDepot();
			if (spawnTile != null)
			{
				// Any earlier spawn pass is stopped first so two passes never write the same
				// slots.
				if (spawnCoroutine != null)
					CoroutineRunner.StopCoroutine(spawnCoroutine);
				spawnCoroutine = SpawnVehicles(createIndexList, spawnTile);
				CoroutineRunner.RunCoroutine(spawnCoroutine);
			}

			var vehiclesDiff = TransportVehicleDatas.Count - TransportVehicles.Count;
			// Surplus vehicles are removed from the end right away, while new ones are created
			// later by the coroutine.
			if (vehiclesDiff < 0)
			{
				while (TransportVehicles.Count != TransportVehicleDatas.Count)
				{
					RemoveVehicle(TransportVehicles[TransportVehicles.Count - 1]);
				}
			}
		}

		private IEnumerator SpawnVehicles(List<int> vehicleDataIndexes, CityTile spawnTile) // int => vehicle data index
		{
			for (int i = 0; i < vehicleDataIndexes.Count; i++)
			{
				var vehicleSaveData = TransportVehicleDatas[vehicleDataIndexes[i]];
				CreateTransportVehicle(vehicleSaveData, spawnTile, vehicleDataIndexes[i]);
				// Vehicles appear two seconds apart from the same spawn tile.
				yield return new WaitForSeconds(2);
			}
		}

		private void TrySetLastCoinUpdateTime()
		{
			// The coin clock starts only when the load first rises from zero and no coin time has
			// ever been stored.
			if (TransportLine.PreviousLoad == 0 && TransportLine.CurrentLoad > 0)
			{
				if (SaveData.LastCoinUpdateTime == default(DateTime))
				{
					UpdateLastCoinUpdatedTime();
					UpdateMaxCoinCount();
				}
			}
		}

		private void UpdateLastCoinUpdatedTime()
		{
			SaveData.LastCoinUpdateTime = TimeManager.Instance.CurrentTime;
		}

		private void UpdateMaxCoinCount()
		{
			MaxCoinCount = StaticData.Storage;
		}
	}
}
