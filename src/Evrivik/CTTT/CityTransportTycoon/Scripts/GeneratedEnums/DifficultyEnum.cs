/*
 * Difficulty levels: easy, medium and hard.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum DifficultyEnum
	{
		Easy,
		Medium,
		Hard
	}
}
