/*
 * Maps mission events dispatched through EventRelay to mission sound effects; MissionEvent values
 * not listed make no sound.
 */
using System;
using Evrivik.Core.Audio;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
    public class MissionAudioHandlerComponent : AudioHandlerComponent
    {
	    private readonly Type[] relayEventTypes =
	    {
		    typeof(MissionEvent)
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
		    if (gameEvent is MissionEvent)
		    {
			    switch ((MissionEvent) gameEvent)
			    {
				    // Claiming and skipping a mission share the accepted clip, while completion
				    // alone plays the notification clip.
				    case MissionEvent.MissionClaimed:
				    case MissionEvent.MissionSkipped:
				    {
					    AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.MissionCompleteAccepted);
					    break;
				    }
				    case MissionEvent.MissionCompleted:
				    {
					    AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.MissionCompleteNotification);
					    break;
				    }
			    }
		    }
	    }
    }
}
