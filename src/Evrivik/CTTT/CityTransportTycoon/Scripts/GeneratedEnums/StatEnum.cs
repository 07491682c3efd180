/*
 * Lists the stat kinds used in the game, such as capacities, prices, pollution and demand; None
 * comes first, so it is the default value 0.
 */
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums
{
	public enum StatEnum
	{
		None,
		AssociatedGood,
		Comfort,
		Durability,
		Environment,
		Load,
		ChangePrice,
		ShoppersCapacity,
		TouristsCapacity,
		WorkersCapacity,
		LimitPlacement,
		MaxCoins,
		MaxLength,
		NumberVehicle,
		Pollution,
		Popularity,
		Punctuality,
		Range,
		RCITType,
		TicketPrice,
		TrashCapacity,
		Satisfaction,
		Demand,
		FoodCapacity,
		FashionCapacity,
		BuildingMaterialCapacity,
		ElectronicsCapacity
	}
}
