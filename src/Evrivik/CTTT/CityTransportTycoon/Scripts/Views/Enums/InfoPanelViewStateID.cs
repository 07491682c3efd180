/*
 * Info panel states: three Selected variants, then placing or editing a building or transport
 * line.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Enums
{
		public enum InfoPanelViewStateID
		{
				Selected,
				SelectedNonEditable,
				SelectedRCIT,
				PlaceNewBuilding,
				EditBuilding,
				PlaceNewTransportLine,
				EditTransportLine
		}
}
