/*
 * Shows one resource row with its icon, localised name and amount.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel
{
	public class DetailedResourceItem : MonoBehaviour
	{
		[SerializeField]
		private Image icon;

		[SerializeField]
		private Text title;

		[SerializeField]
		private Text amount;
		
		public void SetInfo(ResourceTypeEnum resourceType, int amount)
		{
			icon.sprite = CityResourceIconReference.GetBasicResourceIcon(resourceType);
			title.text = resourceType.ToLocString();
			// The sign is dropped, so -5 and 5 both display as 5.
			this.amount.text = Mathf.Abs(amount).ToString();
		}
	}
}
