/*
 * Stores card packs in a queue as save data; the constructor starts the queue empty, so new data
 * never holds a null queue.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card.Pack
{
    using System.Collections.Generic;
    using Evrivik.Core.SaveSystem;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
    using TinyJSON;

    public class PackInventorySaveData : ISerializedData
	{
        public PackInventorySaveData()
        {
            Packs = new Queue<CardPack>();
        }

        /// <summary>
        /// The TinyJSON Include attribute marks this property for serialization.
        /// </summary>
        [Include]
        public Queue<CardPack> Packs
        {
            get;
            set;
        }
	}
}
