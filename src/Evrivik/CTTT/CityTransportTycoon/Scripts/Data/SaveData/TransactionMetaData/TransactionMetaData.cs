/*
 * Saved transaction metadata, holding the time a reward video was last watched as a
 * TinyJsonDateTime in a public field.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.TransactionMetaData
{
	using Evrivik.Core.SaveSystem;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.TinyJsonClasses;
    using System;
    using TinyJSON;

    [System.Serializable]
	public class TransactionMetaData : ISerializedData
	{
		#region Variables

		[Include]
		public TinyJsonDateTime lastRewardVideoViewing;

        #endregion

        #region Constructor

        public TransactionMetaData()
		{
			// Starts with a default TinyJsonDateTime rather than null.
			lastRewardVideoViewing = new TinyJsonDateTime();
        }

        #endregion

        /// <summary>
        /// Replaces the stored wrapper with a new one built from the given time instead of changing
        /// the existing instance.
        /// </summary>
        public void SetLastRewardTimeWatched(System.DateTime lastTime)
		{
			lastRewardVideoViewing = new TinyJsonDateTime(lastTime);
		}
	}
}
