/*
 * Fills six text fields with the company value breakdown from CityManager's value calculator:
 * transport vehicles, depots, landmarks, parks, upgrades and the total. It registers no event
 * listeners, so the texts change only when UpdateContent is called.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Stats;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Panels
{
	public class CityValuePanel : BasePanel
	{
		[SerializeField]
		private Text transportVehiclesText;
		[SerializeField]
		private Text depotsText;
		[SerializeField]
		private Text landmarksText;
		[SerializeField]
		private Text parksText;
		[SerializeField]
		private Text upgradedItemsText;
		[SerializeField]
		private Text totalText;
		
		/// <summary>
		/// The total is read from the calculator as it stands, not summed from the five fields
		/// here.
		/// </summary>
		public override void UpdateContent()
		{
			CityCompanyValueCalculator cityValueCalculator = CityManager.CityStats.CompanyValueCalculator;
			transportVehiclesText.text = cityValueCalculator.TransportVehicleCompanyValue.ToString();
			depotsText.text = cityValueCalculator.DepotCompanyValue.ToString();
			landmarksText.text = cityValueCalculator.LandmarkCompanyValue.ToString();
			parksText.text = cityValueCalculator.ParkCompanyValue.ToString();
			upgradedItemsText.text = cityValueCalculator.UpgradeCompanyValue.ToString();
			totalText.text = cityValueCalculator.TotalCompanyValue.ToString();
		}
	}
}
