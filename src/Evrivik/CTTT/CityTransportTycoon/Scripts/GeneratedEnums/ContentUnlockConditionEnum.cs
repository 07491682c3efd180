/*
 * Conditions that can gate content, such as level, population or achievements.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum ContentUnlockConditionEnum
	{
		Level,
		Population,
		Popularity,
		CompanyValue,
		ObjectPlaced,
		Achievement
	}
}
