/*
 * Plays sound effects for general game feedback. It listens for AudioEvents through EventRelay and
 * for XP changes through PlayerLevel, and maps each to one clip from the loaded sound bank. Setup
 * and Dispose must be paired so both subscriptions are added and removed together.
 */
using System;
using Evrivik.Core.Audio;
using Evrivik.Core.Events;
using Evrivik.Core.Player;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
    public class GlobalAudioHandlerComponent : AudioHandlerComponent
    {
	    /// <summary>
	    /// Event types this handler subscribes to; the same array is passed to Register and
	    /// Unregister so the two stay in step.
	    /// </summary>
	    private readonly Type[] relayEventTypes =
	    {
		    typeof(AudioEvents)
	    };

	    public override void Setup()
		{
			EventRelay.Register(this, relayEventTypes);
			PlayerLevel.OnXPChanged += OnXPChanged;
		}

		public override void Dispose()
		{
			EventRelay.Unregister(this, relayEventTypes);
			PlayerLevel.OnXPChanged -= OnXPChanged;
		}

		/// <summary>
		/// Values that are not AudioEvents, and AudioEvents cases not listed here, fall through
		/// silently; data is ignored for every case.
		/// </summary>
		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is AudioEvents)
			{
				switch ((AudioEvents) gameEvent)
				{
					case AudioEvents.Error:
					{
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.Error);
						break;
					}
					case AudioEvents.Negation:
					{
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.Negation);
						break;
					}
					case AudioEvents.LevelUp:
					{
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.LevelUp);
						break;
					}
					case AudioEvents.NeedsMetPartial:
					{
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.NeedsMetpartial);
						break;
					}
					case AudioEvents.NeedsMetFull:
					{
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.NeedsMetFull);
						break;
					}
					case AudioEvents.CoinsCollectShort:
					{
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.CoinsCollectShort);
						break;
					}
					case AudioEvents.CoinsCollectLong:
					{
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.CoinsCollectLong);
						break;
					}
					case AudioEvents.CreditsCollect:
					{
						AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.CreditsCollect);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Plays the same clip on every XP change; the new amount passed in is not used.
		/// </summary>
		private void OnXPChanged(int xp)
		{
			AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.AcquireXP);
		}
	}
}
