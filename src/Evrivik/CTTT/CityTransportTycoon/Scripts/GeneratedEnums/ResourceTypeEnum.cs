/*
 * Resource kinds that sectors consume or produce, such as workers, food or electronics.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum ResourceTypeEnum
	{
		None,
		Shoppers,
		Workers,
		Tourists,
		Food,
		Fashion,
		BuildingMaterials,
		Electronics,
		Goods
	}
}
