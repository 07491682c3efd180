/*
 * Lists the depot and vehicle card uids for one depot base uid. Each time the lists are read, the
 * uids are turned into CardData through GameDatabase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card
{
    [Serializable]
    public class DepotCardSetData : BaseData
    {
        [Include] private int depotBaseUid;
        [Include] private int[] depotCards;
        [Include] private int[] vehicleCards;

        public int DepotBaseUid => depotBaseUid;
        public List<CardData> DepotCards => ToCards(depotCards);
        public List<CardData> VehicleCards => ToCards(vehicleCards);

        private static List<CardData> ToCards(int[] cardUids)
        {
            // A missing array is treated as empty, and uids for which GameDatabase returns no card
            // are dropped, so the list can be shorter than the array.
            return (cardUids ?? new int[0]).Select(GameDatabase.Instance.GetCardByUid).Where(card => card != null).ToList();
        }
    }
}
