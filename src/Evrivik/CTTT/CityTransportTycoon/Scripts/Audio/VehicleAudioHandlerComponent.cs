/*
 * Plays a vehicle-assignment sound when a VehicleAssigned AudioEvents value is dispatched through
 * EventRelay. The clip is chosen by the assigned card's transport family, and every other event is
 * ignored.
 */
using System;
using Evrivik.Core.Audio;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;


namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
	public class VehicleAudioHandlerComponent : AudioHandlerComponent
    {
	    private readonly Type[] relayEventTypes =
	    {
		    typeof(AudioEvents)
	    };

	    public override void Setup()
	    {
		    EventRelay.Register(this, relayEventTypes);
	    }

	    public override void Dispose()
	    {
		    EventRelay.Unregister(this, relayEventTypes);
	    }

	    public override void HandleEvent(IComparable gameEvent, object data)
	    {
		    if (gameEvent is AudioEvents)
		    {
			    switch ((AudioEvents) gameEvent)
			    {
				    case AudioEvents.VehicleAssigned:
				    {
					    // The payload must be the assigned CardData. Another type makes the cast
					    // throw, and null passes the cast but fails when its vehicle data is read.
					    AudioManager.Instance.PlaySFXSound(GetClipByVehicleType((CardData)data));
					    break;
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// Four truck families map to their own clips; every other family falls to the bus clip.
	    /// For example, BoxTruck returns VehicleAssignment_BoxTruck, and any unlisted family
	    /// returns VehicleAssignment_Bus. TransportVehicleData must be set on the card or the first
	    /// line throws.
	    /// </summary>
	    private AudioClip GetClipByVehicleType(CardData cardData)
	    {
		    TransportFamilyEnum type = cardData.TransportVehicleData.TransportFamily;
		    switch (type)
		    {
			    case TransportFamilyEnum.RefrigeratedTruck:
				    {
					    return SoundBank.LoadedSoundBank.VehicleAssignment_Refrigerated;
				    }
			    case TransportFamilyEnum.BoxTruck:
				    {
					    return SoundBank.LoadedSoundBank.VehicleAssignment_BoxTruck;
				    }
			    case TransportFamilyEnum.FlatbedTruck:
				    {
					    return SoundBank.LoadedSoundBank.VehicleAssignment_Flatbed;
				    }
			    case TransportFamilyEnum.SuspensionTruck:
				    {
					    return SoundBank.LoadedSoundBank.VehicleAssignment_Suspension;
				    }
			    default:
				    {
					    return SoundBank.LoadedSoundBank.VehicleAssignment_Bus;
				    }
		    }
	    }
    }
}
