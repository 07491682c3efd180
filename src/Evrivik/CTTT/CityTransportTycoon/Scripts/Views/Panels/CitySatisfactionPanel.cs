/*
 * Displays three city satisfaction values, environment, popularity and coverage, each as a
 * percentage text, a scrollbar fill and a handle tinted from red to green. A relayed stat event
 * refreshes only the gauge that changed, while UpdateContent refreshes all three. Events are
 * received only between OnEnable and OnDisable.
 */
using System;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Panels
{
	public class CitySatisfactionPanel : BasePanel, IEventObserver
	{
		[SerializeField]
		private Text environmentText;
		[SerializeField]
		private Scrollbar environmentGauge;
		[SerializeField]
		private Image environmentHandle;
		
		[SerializeField]
		private Text popularityText;
		[SerializeField]
		private Scrollbar popularityGauge;
		[SerializeField]
		private Image popularityHandle;
		
		[SerializeField]
		private Text coverageText;
		[SerializeField]
		private Scrollbar coverageGauge;
		[SerializeField]
		private Image coverageHandle;
		
		
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(CityStatsEvent),
		};

		public void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is CityStatsEvent)
			{
				var cityEvent = (CityStatsEvent)gameEvent;
            
				switch (cityEvent)
				{
					case CityStatsEvent.EnvironmentChanged:
						OnEnvironmentValueChanged();
						break;
					case CityStatsEvent.PopularityChanged:
						OnPopularityValueChanged();
						break;
					case CityStatsEvent.CoverageChanged:
						OnCoverageValueChanged();
						break;
				}
			}
		}
		
		/// <summary>
		/// Treats the value as 0 to 100, and dividing by 100f gives the scrollbar size; for
		/// example, 75 gives size 0.75, handle colour (0.25, 0.75, 0) and text "75%".
		/// </summary>
		public void OnEnvironmentValueChanged()
		{
			float percent = CityManager.CityStats.SatisfactionTracker.EnvironmentValue / 100f;
			environmentGauge.size = percent;
			environmentHandle.color = GetColor(percent);
			environmentText.text = CityManager.CityStats.SatisfactionTracker.EnvironmentValue + "%";
		}
		
		/// <summary>
		/// Same mapping as the environment gauge, using the popularity value.
		/// </summary>
		public void OnPopularityValueChanged()
		{
			float percent = CityManager.CityStats.SatisfactionTracker.PopularityValue / 100f;
			popularityGauge.size = percent;
			popularityHandle.color = GetColor(percent);
			popularityText.text = CityManager.CityStats.SatisfactionTracker.PopularityValue + "%";
		}
		
		/// <summary>
		/// Same mapping again, using the coverage value.
		/// </summary>
		public void OnCoverageValueChanged()
		{
			float percent = CityManager.CityStats.SatisfactionTracker.CoverageValue / 100f;
			coverageGauge.size = percent;
			coverageHandle.color = GetColor(percent);
			coverageText.text = CityManager.CityStats.SatisfactionTracker.CoverageValue + "%";
		}
		
		/// <summary>
		/// Refreshes all three gauges, covering changes made while the panel was disabled and not
		/// listening.
		/// </summary>
		public override void UpdateContent()
		{
			OnEnvironmentValueChanged();
			OnPopularityValueChanged();
			OnCoverageValueChanged();
		}
		
		private void OnEnable()
		{
			EventRelay.Register(this, relayEventTypes);
		}

		private void OnDisable()
		{
			EventRelay.Unregister(this, relayEventTypes);
		}

		/// <summary>
		/// Blends linearly from pure red at 0 to pure green at 1; for example, 0.5 gives (0.5, 0.5,
		/// 0). Alpha defaults to 1.
		/// </summary>
		private Color GetColor(float percent)
		{
			return new Color(1 - percent, percent, 0);
		}
	}
}
