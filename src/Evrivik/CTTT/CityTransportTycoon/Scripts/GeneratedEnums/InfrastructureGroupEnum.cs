/*
 * Infrastructure groups: road, rail, tram and special.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum InfrastructureGroupEnum
	{
		Road,
		Rail,
		Tram,
		Special
	}
}
