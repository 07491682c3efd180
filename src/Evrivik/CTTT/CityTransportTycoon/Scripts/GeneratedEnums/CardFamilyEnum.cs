/*
 * Card family values, with None as the only member.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum CardFamilyEnum
	{
		None
	}
}
