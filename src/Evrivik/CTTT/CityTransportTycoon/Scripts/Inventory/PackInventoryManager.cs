/*
 * Keeps the player's unopened card packs in a first-in, first-out queue inside the pack inventory
 * save data, persisted through its own save component. Adding a pack saves at once, while taking a
 * pack dequeues the oldest one without saving. Destroy empties the queue, disposes the component
 * and drops the singleton instance.
 */
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.Core.SaveSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory
{
	public class PackInventoryManager : BaseSingleton<PackInventoryManager>, ISerializedModule<BaseSaveComponent>
	{
		private PackInventorySaveComponent saveComponent;

		public PackInventoryManager()
		{
			saveComponent = new PackInventorySaveComponent();
		}

		public PackInventorySaveData SaveData => saveComponent.SaveData as PackInventorySaveData;

		BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent => saveComponent;

		public bool HasPack()
		{
			return SaveData.Packs.Count > 0;
		}

		public void AddPack(CardPack pack)
		{
			// The ready event fires only when the queue goes from empty to non-empty; adding a
			// third pack while two are waiting dispatches nothing.
			if (SaveData.Packs.Count == 0)
			{
				EventRelay.Dispatch(CardPackEvent.HasPackReadyToOpen);
			}
			SaveData.Packs.Enqueue(pack);
			SaveSystem.Save(SaveType.PackInventory);
		}

		public CardPack GetPack()
		{
			if (SaveData.Packs.Count > 0)
			{
				return SaveData.Packs.Dequeue();
			}
			return null;
		}

		public void Destroy()
		{
			SaveData.Packs.Clear();
			saveComponent.Dispose();
			DestroyInstance();
		}
	}
}
