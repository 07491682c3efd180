/*
 * Positions a pooled panel over a sector and shows one of four bubbles for at most two of the
 * sector's nonzero consumed or produced resources. Callers set the sector with SetSector before
 * calling ShowCompact or ShowFull. Both of those go through Prepare, which moves the panel, hides
 * every bubble and picks the entries, consumed ones first. The compact path passes only resource
 * types and direction, while the full path also reads back each amount. The pool's deallocation
 * callback clears the sector and hides the bubbles.
 */
using System.Collections.Generic;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
	public class SectorInfoPanel : MonoBehaviour, IPoolable
	{
		[SerializeField]
		private CompactSingleResourceBubble compactSingleBubble;

		[SerializeField]
		private CompactDoubleResourceBubble compactDoubleBubble;

		[SerializeField]
		private SingleResourceBubble singleBubble;

		[SerializeField]
		private DoubleResourceBubble doubleBubble;

		/// <summary>
		/// Set by SetSector and cleared on deallocation, so each reuse from the pool needs
		/// SetSector again before a Show call.
		/// </summary>
		private Sector sector;
		/// <summary>
		/// Assigned only in IPoolable.Init; Recycle depends on it.
		/// </summary>
		private AbstractPool owner;

		public void SetSector(Sector sector)
		{
			this.sector = sector;
		}

		public void ShowCompact(Vector3 position)
		{
			// With zero entries no bubble is turned on, because Prepare has already hidden them
			// all; Take(2) rules out more than two.
			List<KeyValuePair<ResourceTypeEnum, Sector.TransferWay>> shown = Prepare(position);
			if (shown.Count == 1)
			{
				compactSingleBubble.gameObject.SetActive(true);
				compactSingleBubble.SetValue(shown[0].Value, shown[0].Key);
			}
			else if (shown.Count == 2)
			{
				compactDoubleBubble.gameObject.SetActive(true);
				// When both entries share a direction, for example both Consume, the overload
				// taking one shared direction is used.
				if (shown[0].Value == shown[1].Value)
				{
					compactDoubleBubble.SetValues(shown[0].Value, shown[0].Key, shown[1].Key);
				}
				else
				{
					// With mixed directions, such as one consumed and one produced, only the two
					// resource types are passed.
					compactDoubleBubble.SetValues(shown[0].Key, shown[1].Key);
				}
			}
		}

		public void ShowFull(Vector3 position)
		{
			List<KeyValuePair<ResourceTypeEnum, Sector.TransferWay>> shown = Prepare(position);
			if (shown.Count == 1)
			{
				singleBubble.gameObject.SetActive(true);
				singleBubble.SetValue(shown[0].Value, shown[0].Key, Amount(shown[0]));
			}
			else if (shown.Count == 2)
			{
				doubleBubble.gameObject.SetActive(true);
				if (shown[0].Value == shown[1].Value)
				{
					doubleBubble.SetValues(shown[0].Value, shown[0].Key, Amount(shown[0]), shown[1].Key, Amount(shown[1]));
				}
				else
				{
					doubleBubble.SetValues(shown[0].Key, Amount(shown[0]), shown[1].Key, Amount(shown[1]));
				}
			}
		}

		public void Recycle()
		{
			owner.Recycle(this);
		}

		private List<KeyValuePair<ResourceTypeEnum, Sector.TransferWay>> Prepare(Vector3 position)
		{
			// Moving and hiding come before selection, so a panel reused for another sector shows
			// no stale bubble.
			transform.position = position;
			HideBubbles();

			// Example: ConsumedGoods {Food:3, Workers:0} and ProducedGoods {Goods:5, Fashion:2}
			// give [(Food, Consume), (Goods, Produce)]. Workers is dropped for being zero and
			// Fashion by Take(2), and order within each collection follows its enumeration.
			return sector.ConsumedGoods.Where(goods => goods.Value > 0)
				.Select(goods => new KeyValuePair<ResourceTypeEnum, Sector.TransferWay>(goods.Key, Sector.TransferWay.Consume))
				.Concat(sector.ProducedGoods.Where(goods => goods.Value > 0)
					.Select(goods => new KeyValuePair<ResourceTypeEnum, Sector.TransferWay>(goods.Key, Sector.TransferWay.Produce)))
				.Take(2)
				.ToList();
		}

		private int Amount(KeyValuePair<ResourceTypeEnum, Sector.TransferWay> resource)
		{
			// The pair carries only type and direction, so the amount is read again from the
			// matching collection on the sector.
			return resource.Value == Sector.TransferWay.Consume ? sector.ConsumedGoods[resource.Key] : sector.ProducedGoods[resource.Key];
		}

		private void HideBubbles()
		{
			compactSingleBubble.gameObject.SetActive(false);
			compactDoubleBubble.gameObject.SetActive(false);
			singleBubble.gameObject.SetActive(false);
			doubleBubble.gameObject.SetActive(false);
		}

		void IPoolable.Init(AbstractPool owner)
		{
			this.owner = owner;
		}

		void IPoolable.OnAllocate()
		{
		}

		void IPoolable.OnDeallocate()
		{
			sector = null;
			HideBubbles();
		}

		void IPoolable.Destroy()
		{
			owner = null;
			Destroy(gameObject);
		}
	}
}
