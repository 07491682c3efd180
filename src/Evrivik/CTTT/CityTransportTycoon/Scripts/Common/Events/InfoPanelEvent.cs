/*
 * Event identifiers for info panel buttons: confirm, cancel, upgrade, move, edit, vehicle,
 * building rotate and delete, draw and delete toggles, line toggle, depot cycling, ticket price
 * and confirm unlock.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum InfoPanelEvent
    {
        ConfirmButtonPressed,
        CancelButtonPressed,
        UpgradeButtonPressed,
        SelectedMoveButtonPressed,
        SelectedEditButtonPressed,
        SelectedVehicleButtonPressed,
        BuildingRotateButtonPressed,
        BuildingDeleteButtonPressed,
        ToggleToDrawModeButtonPressed,
        ToggleToDeleteModeButtonPressed,
        LineToggleButtonPressed,
        DepotCycleNext,
        DepotCyclePrevious,
        TicketPriceChanged,
        DoChangeConfirmButtonUnlocked
    }
}
