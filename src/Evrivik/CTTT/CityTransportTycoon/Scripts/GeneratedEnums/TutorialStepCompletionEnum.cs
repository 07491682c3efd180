/*
 * Ways a tutorial step can complete; None is the default zero value.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum TutorialStepCompletionEnum
	{
		None,
		ButtonPressed,
		BuildingPlaced,
		BuildingSelected,
		CommandCompleted,
		HudActive
	}
}
