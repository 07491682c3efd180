using PlayFab.ClientModels;
using Evrivik.Core.Singleton;
using Evrivik.Core.Data;

namespace Evrivik.Core.Data
{
	/// <summary>
	/// Base class for game settings data.
	/// </summary>
	public class BaseSettingsData
	{
        private const bool DEBUG_DB_FROM_SERVER_VALUE = false;
		/// <summary>
        /// Should we fetch data from server or use the local cache.
		/// </summary>
		private bool dbFromServer;

        /// <summary>
        /// False until LoadSettings runs.
        /// </summary>
        public bool UseDbFromServer
        {
            get
            {
                return dbFromServer;
            }
        }

		public BaseSettingsData () {}

		public virtual void SaveSettings()
		{
		}

		/// <summary>
		/// Load Settings; by default data is fetched from the server.
		/// </summary>
		public virtual void LoadSettings()
		{
			// The base version always selects server data; overrides that skip this call leave it
			// false.
			dbFromServer = true;
		}
	}
}
