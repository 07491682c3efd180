/*
 * Plays building-related sound effects in response to relayed city and audio events. Setup
 * subscribes to both event types and Dispose removes the subscription, so the component hears
 * nothing before Setup or after Dispose. City events only play the built sound, and each audio
 * event plays the sound bank entry of the same name.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
	using System;
	using Core.Audio;
	using Core.Events;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;

	public class BuildingAudioHandlerComponent : AudioHandlerComponent
	{
		//Game events
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(CityEvent),
			typeof(AudioEvents)
		};

		public override void Setup()
		{
			// Registration pairs with the Unregister in Dispose using the same type array, so the
			// two stay in step.
			EventRelay.Register(this, this.relayEventTypes);
		}

		public override void Dispose()
		{
			EventRelay.Unregister(this, this.relayEventTypes);
		}

		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is CityEvent)
			{
				var cityEvent = (CityEvent) gameEvent;

				switch (cityEvent)
				{
					case CityEvent.EntityBuilt:
						// The built sound plays only when the payload is a CityEntity; other city
						// events are ignored.
						if (data != null && data is CityEntity)
						{
							AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.BuildingBuilt);
						}

						break;
				}
			}
			else if (gameEvent is AudioEvents)
			{
				var audioEvent = (AudioEvents) gameEvent;

				// Audio events not listed here play nothing, so a new value needs its own case and
				// a matching sound bank entry.
				switch (audioEvent)
				{
					case AudioEvents.BuildingLifted:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.BuildingLifted);
						break;
					case AudioEvents.BuildingDropped:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.BuildingDropped);
						break;
					case AudioEvents.DepotSelected:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.DepotSelected);
						break;
					case AudioEvents.DepotError:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.DepotError);
						break;
					case AudioEvents.ResidentialSelected:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.ResidentialSelected);
						break;
					case AudioEvents.CommercialSelected:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.CommercialSelected);
						break;
					case AudioEvents.IndustrialSelected:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.IndustrialSelected);
						break;
					case AudioEvents.ParkSelected:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.ParkSelected);
						break;
					case AudioEvents.TransportLineDrawing:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.TransportLineDrawing);
						break;
					case AudioEvents.TransportLineErasing:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.TransportLineErasing);
						break;
					case AudioEvents.RoadPlaced:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.RoadPlaced);
						break;
					case AudioEvents.RoadRemoved:
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.RoadRemoved);
						break;
				}
			}
		}
	}
}
