/*
 * Plays positional sound effects for building construction events received through EventRelay,
 * using the world position carried with each event.
 */
using System;
using Evrivik.Core.Audio;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
    public class Sound3dAudioHandlerComponent : AudioHandlerComponent
    {
	    private readonly Type[] relayEventTypes =
	    {
		    typeof(AudioEvents)
	    };

	    /// <summary>
	    /// Registers with the relay first, then runs the base setup; Dispose mirrors this with
	    /// Unregister before base disposal.
	    /// </summary>
	    public override void Setup()
	    {
		    EventRelay.Register(this, relayEventTypes);
		    base.Setup();
	    }

	    public override void Dispose()
	    {
		    EventRelay.Unregister(this, relayEventTypes);
		    base.Dispose();
	    }

	    public override void HandleEvent(IComparable gameEvent, object data)
	    {
		    if (gameEvent is AudioEvents)
		    {
			    switch ((AudioEvents) gameEvent)
			    {
				    case AudioEvents.BuildingConstructionInProgress:
				    {
					    // For both cases data must be a boxed Vector3 world position; any other
					    // payload, including null, makes the unboxing cast throw.
					    AudioManager.Instance.Play3dSound(SoundBank.LoadedSoundBank.BuildingConstructionInProgress, (Vector3) data);
					    break;
				    }
				    case AudioEvents.BuildingConstructionCompleted:
				    {
					    AudioManager.Instance.Play3dSound(SoundBank.LoadedSoundBank.BuildingConstructionCompleted, (Vector3) data);
					    break;
				    }
			    }
		    }
	    }
    }
}
