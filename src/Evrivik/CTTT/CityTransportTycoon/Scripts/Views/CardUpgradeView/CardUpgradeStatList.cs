/*
 * Builds one row for each stat, comparing a card's current level with its next level, and animates
 * the rows into view. Initialize picks the stats by card type, clones the StatItem prefab under
 * this transform for each one and hides the rows at zero scale. AddIntroToSequence then adds their
 * scale-up and upgrade tweens to a DOTween sequence owned by the caller. Initialize must run
 * first, because statList is only created there.
 */
using DG.Tweening;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.CardUpgradeView
{
	public class CardUpgradeStatList : MonoBehaviour
	{
		[SerializeField] private StatItem cardUpgradeStatItem;

        
        [Space]
        [SerializeField] private float statRevealStepDuration = 0.2f;
        [SerializeField] private float statRevealStepOffset = 0.1f;

		[SerializeField] private Ease statRevealStepEase = Ease.Linear;


        private List<StatItem> statList;

		public void Initialize(CardData data)
		{
			InitializeStatList(data);

			foreach (var row in statList)
			{
				row.transform.localScale = Vector3.zero;
			}
		}

		/// <summary>
		/// Only the first row is appended, so it starts after everything already in the sequence.
		/// Every later row is joined at that same start point with a statRevealStepOffset delay, so
		/// the rows do not cascade. With the defaults, row one scales over 0–0.2 s, and the other
		/// rows and every row's upgrade tween run over 0.1–0.3 s from that point.
		/// </summary>
		public void AddIntroToSequence(Sequence sequence)
		{
			var i = 0;
			foreach (var row in statList)
			{
				if (i == 0)
				{
					sequence.Append(row.transform.DOScale(1f, statRevealStepDuration).SetEase(statRevealStepEase));
				}
				else
				{
					sequence.Join(row.transform.DOScale(1f, statRevealStepDuration).SetEase(statRevealStepEase).SetDelay(statRevealStepOffset));
				}

				sequence.Join(row.DoUpgradeTween(statRevealStepDuration).SetDelay(statRevealStepOffset));
				i++;
			}
		}

		private void InitializeStatList(CardData cardData)
		{
			// The list is rebuilt on each call. A card type outside the switch leaves it empty,
			// and the intro then adds nothing.
			statList = new List<StatItem>();
			switch (cardData.CardType)
			{
				case CardTypeEnum.Depot:
					InitializeDepotStats(cardData);
					break;
				case CardTypeEnum.Vehicle:
					InitializeVehicleStats(cardData);
					break;
				case CardTypeEnum.Landmark:
					InitializeLandmarkStats(cardData);
					break;
				case CardTypeEnum.Park:
					InitializeParkStats(cardData);
					break;
				case CardTypeEnum.RCIT:
					InitializeRCITStats(cardData);
					break;
			}
		}

		private void InitializeDepotStats(CardData cardData)
		{
			var depotData = cardData.EntityData as DepotData;
			// The next-level card must exist and carry DepotData, or the reads below fail.
			var upgradedDepotData = GameDatabase.Instance.GetCardOfNextLevel(cardData).EntityData as DepotData;

			statList.Add(CreateStatItem(StatEnum.MaxLength, depotData.MaxLength, upgradedDepotData.MaxLength));
			// The MaxCoins row shows the depot's Storage values.
			statList.Add(CreateStatItem(StatEnum.MaxCoins, depotData.Storage, upgradedDepotData.Storage));
		}

		private void InitializeVehicleStats(CardData cardData)
		{
            var vehicleData = cardData.TransportVehicleData;
            var upgradedVehicleData = GameDatabase.Instance.GetCardOfNextLevel(cardData).TransportVehicleData;

			// The Demand row shows vehicle Capacity.
			statList.Add(CreateStatItem(StatEnum.Demand, vehicleData.Capacity, upgradedVehicleData.Capacity));
			statList.Add(CreateStatItem(StatEnum.Durability, vehicleData.Durability, upgradedVehicleData.Durability));
			statList.Add(CreateStatItem(StatEnum.Comfort, vehicleData.Comfort, upgradedVehicleData.Comfort));
            statList.Add(CreateStatItem(StatEnum.Pollution, vehicleData.Pollution, upgradedVehicleData.Pollution));
        }

		private void InitializeLandmarkStats(CardData cardData)
		{
            
			var landmarkData = cardData.EntityData as LandmarkData;
			var upgradedLandmarkData = GameDatabase.Instance.GetCardOfNextLevel(cardData).EntityData as LandmarkData;
		}

		private void InitializeParkStats(CardData cardData)
		{
			var parkData = cardData.EntityData as ParkData;
			var upgradedParkData = GameDatabase.Instance.GetCardOfNextLevel(cardData).EntityData as ParkData;

			// Parks get a single Pollution row.
			statList.Add(CreateStatItem(StatEnum.Pollution, parkData.Pollution, upgradedParkData.Pollution));
		}

		private void InitializeRCITStats(CardData cardData)
		{
			var rcitData = cardData.EntityData as RCITBuildingData;
			var upgradedRcitData = GameDatabase.Instance.GetCardOfNextLevel(cardData).EntityData as
				RCITBuildingData;

            // The goods on the next-level data are initialised before they are read below; the
            // current-level data is read as is.
            upgradedRcitData.InitGoods();

			// Produced rows come first, then consumed rows, keyed by the current level's
			// resources. Each of those resources must also be present in the next level's goods.
			foreach (var resource in rcitData.GetProducedGoods().Keys)
			{
				statList.Add(CreateStatItem(resource, rcitData.GetProducedGoods()[resource],
					upgradedRcitData.GetProducedGoods()[resource]));
			}

			foreach (var resource in rcitData.GetConsumedGoods().Keys)
			{
				statList.Add(CreateStatItem(resource, rcitData.GetConsumedGoods()[resource],
					upgradedRcitData.GetConsumedGoods()[resource]));
			}
		}

		private StatItem CreateStatItem(StatEnum stat, int value, int nextValue)
		{
			// The clone is parented to this transform, so it is laid out and scaled with the list.
			var newStat = Instantiate(cardUpgradeStatItem, transform);
			newStat.Initialize(stat, value, nextValue);

			return newStat;
		}

		/// <summary>
		/// This overload labels the row with a resource instead of a stat.
		/// </summary>
		private StatItem CreateStatItem(ResourceTypeEnum resource, int value, int nextValue)
		{
			var newStat = Instantiate(cardUpgradeStatItem, transform);
			newStat.Initialize(resource, value, nextValue);

			return newStat;
		}
	}
}
