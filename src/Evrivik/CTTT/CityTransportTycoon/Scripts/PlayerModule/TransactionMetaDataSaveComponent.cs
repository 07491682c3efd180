/*
 * Describes how the transaction metadata save is stored and restored by the save system: the file
 * name, the SaveType key it is registered under, the TransactionMetaData type it holds, and that
 * it loads from JSON. After parsing, it rebuilds the reward video timestamp, because that value
 * only survives serialization as separate integer fields.
 */
using Evrivik.Core.SaveSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.TransactionMetaData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule
{
    public class TransactionMetaDataSaveComponent : BaseSaveComponent {

        public TransactionMetaDataSaveComponent()
        {
        }

        public override string SaveFileName
        {
            get
            {
                return "TransactionsMetaData.gd";
            }
        }

        public override IComparable SaveType
        {
            get
            {
                return Evrivik.CTTT.CityTransportTycoon.Scripts.Enums.SaveType.TransactionsMetaData;
            }
        }
        protected override Type SaveFileType
        {
            get
            {
                return typeof(Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.TransactionMetaData.TransactionMetaData);
            }
        }
        public override LoadType LoadType
        {
            get
            {
                return LoadType.JSON;
            }
        }

        public override bool LoadFromJSON(string jsonString)
        {
            // The parsed object replaces SaveData even when parsing yields null; the return value
            // then reports false so the caller can tell that the load failed.
            SaveData = ConvertJsonToObject<Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.TransactionMetaData.TransactionMetaData>(jsonString);
            // TinyJsonDateTime does not serialize its DateTime, so after loading only its integer
            // fields hold the saved time. UpdateDateTime must run here, or code that reads
            // DateTime will not see the saved value.
            if (SaveData != null)
            {
                ((Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.TransactionMetaData.TransactionMetaData)SaveData).lastRewardVideoViewing.UpdateDateTime();
            }
            return SaveData != null;
        }

        public override void LoadFromService(System.Action callback)
        {
        }
    }
}
