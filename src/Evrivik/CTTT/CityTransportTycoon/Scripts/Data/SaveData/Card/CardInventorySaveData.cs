/*
 * Saved card inventory: a dictionary keyed by int maps to CardSaveData entries. Each entry holds a
 * card id and how many of that card are available, and TinyJSON picks up the members marked
 * [Include].
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card
{
    using Evrivik.Core.SaveSystem;
    using System.Collections.Generic;
    using TinyJSON;

    public class CardInventorySaveData : ISerializedData
	{
        public CardInventorySaveData()
        {
            Cards = new Dictionary<int, CardSaveData>();
        }

        [Include]
        public Dictionary<int, CardSaveData> Cards
        {
            get;
            set;
        }
	}
	
	public class CardSaveData : ISerializedData
	{
        public string playfabItemInstanceId;
		/// <summary>
		/// The private parameterless constructor starts the count at zero. The public constructors
		/// start it at one or at the given amount.
		/// </summary>
		private CardSaveData()
		{
			AmountAvailable = 0;
		}
		
		public CardSaveData(int id)
		{
			CardID = id;
			AmountAvailable = 1;
		}
		
		public CardSaveData(int id, int amount)
		{
			CardID = id;
			AmountAvailable = amount;
		}
		
		/// <summary>
		/// The setter is private, so only the constructors set CardID.
		/// </summary>
		[Include]
		public int CardID { get; private set; }
		
		[Include]
		public int AmountAvailable { get; set; }
	}
	
}
