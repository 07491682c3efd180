/*
 * Shows the city's worker, shopper, tourist and total population counts as text, read from
 * CityManager.CityStats. While enabled it listens for relayed citizen-count changes and rewrites
 * all four fields on each one; otherwise the fields change only through UpdateContent.
 */
using System;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Stats;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Panels
{
	public class CityPeepsPanel : BasePanel, IEventObserver
	{
		[SerializeField]
		private Text workersText;
		[SerializeField]
		private Text shoppersText;
		[SerializeField]
		private Text touristsText;
		[SerializeField]
		private Text totalText;
		
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(CityStatsEvent),
		};
        
        /// <summary>
        /// Any CitizenCountChanged rewrites all four texts; the event data is not used.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is CityStatsEvent)
            {
                var cityEvent = (CityStatsEvent)gameEvent;
            
                switch (cityEvent)
                {
                    case CityStatsEvent.CitizenCountChanged:
                        UpdateContent();
                        break;
                }
            }
        }
        
        /// <summary>
        /// Counts that change while the panel is disabled are not shown until UpdateContent runs
        /// again.
        /// </summary>
        private void OnEnable()
		{
			EventRelay.Register(this, relayEventTypes);
		}

		private void OnDisable()
		{
			EventRelay.Unregister(this, relayEventTypes);
		}
		
		public override void UpdateContent()
		{
			CityStats cityStats = CityManager.CityStats;
			workersText.text = cityStats.TotalWorkers.ToString();
			shoppersText.text = cityStats.TotalShoppers.ToString();
			touristsText.text = cityStats.TotalTourists.ToString();
			totalText.text = cityStats.TotalPopulation.ToString();
		}
	}
}
