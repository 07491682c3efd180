/*
 * Describes how the pack inventory is stored: a JSON file deserialized into PackInventorySaveData
 * under the PackInventory save type, with no service-based loading.
 */
using System;
using Evrivik.Core;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.L10N;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory
{
	public class PackInventorySaveComponent : BaseSaveComponent
	{
		public override string SaveFileName => "PackInventory.gd";

		public override IComparable SaveType => Enums.SaveType.PackInventory;
		
		public override LoadType LoadType => LoadType.JSON;

		protected override Type SaveFileType => typeof(PackInventorySaveData);

		public override bool LoadFromJSON(string jsonString)
		{
			SaveData = ConvertJsonToObject<PackInventorySaveData>(jsonString);
			// A null deserialization result reports the load as failed.
			return (SaveData != null);
		}

		public override void LoadFromService(Action callback)
		{
			throw new NotImplementedException();
		}

		public override void UpdateSaveData()
		{
			base.UpdateSaveData();
			// Preparing save data before any load has succeeded closes the game with a localized
			// error and a source tag.
			if (!IsLoaded)
			{
				GameManager.CloseGame(BaseSingleton<Localization>.Instance.GetLocalizedString("error_save_before_load"),
					"PackInventory:SavePackInventory");
			}
		}
	}
}
