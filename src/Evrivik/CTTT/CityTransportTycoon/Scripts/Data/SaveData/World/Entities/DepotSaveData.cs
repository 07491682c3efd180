/*
 * Saved state of a depot: an EntitySaveData that adds a transport line, vehicles, coin counters,
 * revenue, a color code and a ticket price. BeforeEncode turns the two DateTime values into Unix
 * timestamps and reduces each vehicle to its card uid, all stored in [Include] fields. AfterDecode
 * converts the timestamps back and looks each uid up in GameDatabase. Neither hook has a TinyJSON
 * attribute here; EntityCollectionSaveData calls them for each depot it holds.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities
{
    using Evrivik.Core.Singleton;
    using Evrivik.Core.SaveSystem;
    using Evrivik.Core.Utils;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
    using System;
    using System.Collections.Generic;
    using TinyJSON;
    using UnityEngine;

    [Serializable]
    public class DepotSaveData : EntitySaveData
    {
        /// <summary>
        /// Runtime vehicle list. It is saved through transportVehicleIds, which BeforeEncode fills.
        /// </summary>
        public List<TransportVehicleData> TransportVehicleDatas
        {
            get;
            set;
        }

        /// <summary>
        /// Saved as creationTimestamp through BeforeEncode and restored in AfterDecode.
        /// </summary>
        public DateTime CreationTime
        {
            get;
            set;
        }

        /// <summary>
        /// Saved as lastCoinUpdateTimestamp through BeforeEncode and restored in AfterDecode.
        /// </summary>
        public DateTime LastCoinUpdateTime
        {
            get;
            set;
        }

        [Include]
        public float CurrentCoinCount
        {
            get;
            set;
        }

        [Include]
        public float CurrentRevenue
        {
            get;
            set;
        }

        [Include]
        public byte ColorCode
        {
            get;
            set;
        }

        [Include]
        private TransportLine transportLine;

        /// <summary>
        /// Card uids of the vehicles, in the same order as TransportVehicleDatas, so AfterDecode
        /// rebuilds the list in that order.
        /// </summary>
        [Include]
        private List<int> transportVehicleIds;

        [Include]
        private double creationTimestamp;

        [Include]
        private double lastCoinUpdateTimestamp;

        /// <summary>
        /// Starts at -1 and goes into the JSON directly. CurrentTicketPrice wraps it and is marked
        /// [Exclude], so only this field is written.
        /// </summary>
        [Include]
        private int currentTicketPrice = -1;
        
        [Exclude]
        public int CurrentTicketPrice
        {
            get
            {
                return currentTicketPrice;
            }
            set 
            { 
                currentTicketPrice = value; 
            }
        }

        /// <summary>
        /// A color code of 255 means no color is set; HasColorCode and ResetColorCode both compare
        /// against it.
        /// </summary>
        public const byte DEFAULT_UNSET_COLOR_CODE = 255;

        /// <summary>
        /// Tells GetStaticData in the base class to look this entity up as DepotData.
        /// </summary>
        public override Type StaticDataType
        {
            get
            {
                return typeof(DepotData);
            }
        }

        public TransportLine TransportLine
        {
            get
            {
                return transportLine;
            }

            set
            {
                transportLine = value;
            }
        }

        /// <summary>
        /// A new depot starts with an empty transport line, empty vehicle lists and no color code.
        /// </summary>
        public DepotSaveData()
        {
            TransportLine = new TransportLine();

            transportVehicleIds = new List<int>();

            TransportVehicleDatas = new List<TransportVehicleData>();

            ColorCode = DEFAULT_UNSET_COLOR_CODE;
        }

  

        /// <summary>
        /// Multiplies CurrentRevenue by 3600 and floors the result. For example, 0.5 gives 1800 and
        /// 0.9999 gives 3599.
        /// </summary>
        public int GetDisplayedRevenue()
        {
            float coinsPerMinute = (CurrentRevenue * 60f * 60f);
            return Mathf.FloorToInt(coinsPerMinute);
        }

         public void ResetColorCode()
        {
            ColorCode = DEFAULT_UNSET_COLOR_CODE;
        }

         public bool HasColorCode()
        {
            return ColorCode != DEFAULT_UNSET_COLOR_CODE;
        }

        public void BeforeEncode()
        {
            // Both dates are written as Unix time through TimeUtils.
            creationTimestamp = TimeUtils.ToUnixTime(this.CreationTime);
            lastCoinUpdateTimestamp = TimeUtils.ToUnixTime(this.LastCoinUpdateTime);

            // Cleared first so repeated encodes don't append the same ids again.
            transportVehicleIds.Clear();

            foreach (var item in this.TransportVehicleDatas)
            {
                // Only the card uid of each vehicle is kept; the rest of the vehicle data comes
                // back from GameDatabase on load.
                transportVehicleIds.Add(item.CardData.uid);
            }
        }

        public void AfterDecode()
        {
            this.CreationTime = TimeUtils.FromUnixTime(creationTimestamp);
            this.LastCoinUpdateTime = TimeUtils.FromUnixTime(lastCoinUpdateTimestamp);

            // Rebuilt only from the saved ids, so any vehicles already in the list are dropped.
            TransportVehicleDatas.Clear();

            foreach (int item in transportVehicleIds)
            {
                // Each saved uid must resolve to a card in GameDatabase.Instance when this runs.
                TransportVehicleData data = GameDatabase.Instance.GetCardByUid(item).TransportVehicleData;
                TransportVehicleDatas.Add(data);
            }
        }
    }
}
