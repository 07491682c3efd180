/*
 * Loads the CardParameter JSON as an array of UpgradeData and stores it in a
 * CardParamterDatabaseFile wrapper. It then verifies the array before signalling completion.
 */
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class CardParameterDatabaseComponent : BaseDatabaseComponent
    {
        public CardParameterDatabaseComponent() : base(true) { }

        public override string Filename { get { return "CardParameter"; } }

        /// <summary>
        /// The array keeps the order of the JSON file, since the deserialized array is stored
        /// unchanged.
        /// </summary>
        public UpgradeData[] TypedData { get { return (this.Data as CardParamterDatabaseFile).Data; } }

        public override LoadType LoadType { get { return LoadType.JSON; } }

        protected override Type DataType { get { return typeof(UpgradeData[]); } }

        public override bool LoadFromJSON(string jsonString)
        {
            this.Data = new CardParamterDatabaseFile
            {
                Data = ConvertJsonToObject<UpgradeData[]>(jsonString)
            };

            // Data must be set first, because TypedData reads the wrapper during verification.
            VerifyData<UpgradeData[]>(this.TypedData);
            InvokeLoadComplete();

            return IsLoaded;
        }
    }
}
