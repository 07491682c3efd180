/*
 * Keeps a pool of coin generation bubble panels under one scene container and periodically
 * broadcasts a coin count update through EventRelay. Initialize must run before CreatePanel.
 * Update limits its broadcast to one per CitySettings.CoinGenUpdateInterval seconds, however often
 * it is called.
 */
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Bubbles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.City.CityManager;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using UnityEngine;
using UPool;
using Object = UnityEngine.Object;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Bubbles
{
    public static class CoinGenerationSystem
    {
        private const int INITIAL_POOL_SIZE = 1;

		/// <summary>
		/// Time of the last broadcast; because it starts at zero, the first broadcast waits until
		/// game time reaches one interval.
		/// </summary>
		private static float lastUpdateTime = 0f;
		
		private static GameObject coinGenUIContainer = null;
		private static Pool<CoinGenPanel> coinGenPanelPool = null;

		/// <summary>
		/// The container is created only once and then reused, but every call builds a new pool
		/// from the prefab at Views/WorldViews/CoinGenBubble.
		/// </summary>
		public static void Initialize()
		{
			if (coinGenUIContainer == null)
			{
				coinGenUIContainer = new GameObject("SectorPopupsContainer");
				coinGenUIContainer.transform.Reset();
			}
			GameObject coinGenPanelPrefab = Resources.Load<GameObject>("Views/WorldViews/CoinGenBubble");
			coinGenPanelPool = new Pool<CoinGenPanel>(INITIAL_POOL_SIZE, coinGenPanelPrefab, null, false);
		}

		public static void Destroy()
		{
			if (coinGenPanelPool != null)
			{
				coinGenPanelPool.Destroy(true);
				coinGenPanelPool = null;
			}
			if(coinGenUIContainer != null)
			{
				Object.Destroy(coinGenUIContainer);
			}
		}

		/// <summary>
		/// Fails if Initialize has not run or Destroy has cleared the pool; each acquired panel is
		/// reparented under the shared container.
		/// </summary>
		public static CoinGenPanel CreatePanel()
		{
			CoinGenPanel panel = coinGenPanelPool.Acquire();
			panel.transform.SetParent(coinGenUIContainer.transform);
			return panel;
		}
			
		public static void RecyclePanel(CoinGenPanel panel)
		{
			panel.Recycle();
		}

		public static void Update()
		{
			// Example with a 2 second interval: at time 1.5 this returns; at 2.0 the event fires
			// and lastUpdateTime becomes 2.0, so the next one fires at 4.0 or later. Only the time
			// of the firing call is stored, so lateness is not carried forward.
			if (Time.time < lastUpdateTime + CitySettings.CoinGenUpdateInterval)
			{
				return;
			}
			lastUpdateTime = Time.time;

			EventRelay.Dispatch<CoinGenerationEvent>(CoinGenerationEvent.UpdateCoinCount, null);
		}
	}
}
