/*
 * Pairs one card pack's data with a dictionary that maps each CardData to an int; copies of this
 * struct share that same dictionary.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PayoffManager
{
		public struct AllCardPackData
		{
				public Dictionary<CardData, int> cardPackDictionary;
				public CardPackData cardPackData;
		}
}
