/*
 * Loads the CardPerRarity JSON as a list of CardPerRarityData and wraps it in a
 * CardPerRarityDatabaseFile. It then verifies the list and signals that loading is complete.
 */
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class CardPerRarityDatabaseComponent : BaseDatabaseComponent
    {
        public CardPerRarityDatabaseComponent() : base(true) { }

        public override string Filename { get { return "CardPerRarity"; } }

        /// <summary>
        /// Returns the stored list itself, so changes made by callers alter the loaded data.
        /// </summary>
        public List<CardPerRarityData> TypedData { get { return (this.Data as CardPerRarityDatabaseFile).Data; } }

        public override LoadType LoadType { get { return LoadType.JSON; } }

        protected override Type DataType { get { return typeof(CardPerRarityDatabaseFile); } }

        public override bool LoadFromJSON(string jsonString)
        {
            // Each call replaces any earlier data, and the return value is whatever IsLoaded
            // reports after InvokeLoadComplete.
            this.Data = new CardPerRarityDatabaseFile
            {
                Data = ConvertJsonToObject<List<CardPerRarityData>>(jsonString)
            };

            VerifyData<List<CardPerRarityData>>(this.TypedData);
            InvokeLoadComplete();

            return IsLoaded;
        }
    }
}
