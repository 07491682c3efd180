/*
 * Mission types: none or tutorial.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum MissionTypeEnum
	{
		None,
		Tutorial
	}
}
