/*
 * Plays interface sound effects for card, pack-opening, XP bar and pop-in events, which arrive as
 * AudioEvents through EventRelay. For most cases HandleEvent picks a fixed clip from the loaded
 * sound bank. The card flip case reads a rarity from the event payload, and
 * GetCardFlipClipByRarity chooses among four flip clips. The XP bar fill is the only looping sound
 * here, and it needs a matching stop event. Setup and Dispose register and unregister the same
 * event type array.
 */
using System;
using Evrivik.Core.Audio;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
    public class UIAudioHandlerComponent : AudioHandlerComponent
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

        /// <summary>
        /// Values that are not AudioEvents, and unlisted AudioEvents cases, are ignored; only the
        /// card flip case reads data.
        /// </summary>
        public override void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is AudioEvents)
            {
                switch ((AudioEvents) gameEvent)
                {
                    // Starts a loop of the fill clip. StopXpBarFill stops it by passing the same
                    // clip, so each start needs a later stop event to end the sound.
                    case AudioEvents.StartXpBarFill:
                    {
                        AudioManager.Instance.PlaySFXLoop(SoundBank.LoadedSoundBank.XpBarFill);
                        break;
                    }
                    case AudioEvents.StopXpBarFill:
                    {
                        AudioManager.Instance.StopAudioClip(SoundBank.LoadedSoundBank.XpBarFill);
                        break;
                    }
                    // Card clicks reuse the general button click clip rather than a card-specific
                    // one.
                    case AudioEvents.CardClicked:
                    {
                        AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.ButtonClick);
                        break;
                    }
                    case AudioEvents.CardDragged:
                    {
                        AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.DragCard);
                        break;
                    }
                    case AudioEvents.CardSlide:
                    {
                        AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.CardSlide);
                        break;
                    }
                    case AudioEvents.CardUpgradeCeremony:
                    {
                        AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.CardUpgradeCeremony);
                        break;
                    }
                    case AudioEvents.CardUpgradeValueFill:
                    {
                        AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.CardUpgradeValueFill);
                        break;
                    }
                    case AudioEvents.PackOpeningCeremony:
                    {
                        AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.PackOpeningCeremony);
                        break;
                    }
                    case AudioEvents.PackOpeningCardCollect:
                    {
                        AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.PackOpeningCardCollect);
                        break;
                    }
                    case AudioEvents.PackOpeningCardFlip:
                    {
                        // The payload must be a boxed CardRarityEnum; another type, or null, makes
                        // the unboxing cast throw before any clip is chosen.
                        AudioManager.Instance.PlaySFXSound(GetCardFlipClipByRarity((CardRarityEnum)data));
                        break;
                    }
                    case AudioEvents.PopIn:
                    {
                        AudioManager.Instance.PlaySFXSound(SoundBank.LoadedSoundBank.PopIn_01);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rare, Epic and Legendary each get their own flip clip; every other value, including
        /// Common, falls to the common clip. For example, Epic returns PackOpeningCardFlipEpic,
        /// while an unlisted value returns PackOpeningCardFlipCommon.
        /// </summary>
        private AudioClip GetCardFlipClipByRarity(CardRarityEnum rarity)
        {
	        switch (rarity)
	        {
		        case CardRarityEnum.Rare:
			        {
				        return SoundBank.LoadedSoundBank.PackOpeningCardFlipRare;
			        }
		        case CardRarityEnum.Epic:
			        {
				        return SoundBank.LoadedSoundBank.PackOpeningCardFlipEpic;
			        }
		        case CardRarityEnum.Legendary:
			        {
				        return SoundBank.LoadedSoundBank.PackOpeningCardFlipLegendary;
			        }
		        default:
			        {
				        return SoundBank.LoadedSoundBank.PackOpeningCardFlipCommon;
			        }
	        }
        }
    }
}
