/*
 * Queues three kinds of payoff display (card level-up, player level-up, card pack opening) and
 * hands them to the CommandCenter one at a time. Incoming PayoffEvents set a pending flag for each
 * kind and store its data. A TriggerPayoffSequence event starts a coroutine that, a frame later,
 * clears and dispatches the first pending command event. When the CommandCenter reports that one
 * of the three registered commands has finished, the next pending one goes out the same way. Once
 * no flag is pending, SequenceCompleted is dispatched. The flag dictionary, the stored payloads
 * and the coroutine enumerator are the state these steps share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evrivik.Core.Command;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.Player;
using Evrivik.Core.Singleton;
using Evrivik.Core.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PayoffManager
{
    public class PayoffManager : BaseSingleton<PayoffManager>, IEventObserver
    {
        /// <summary>
        /// Pending flags, one per payoff kind. Because they are booleans, repeated events of the
        /// same kind before dispatch collapse into a single display.
        /// </summary>
        private Dictionary<PayoffSequence, bool> payoffCommandSequence;
        private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        /// <summary>
        /// Last card pack received through CardPackOpening. It is sent as the payload of
        /// ShowCardOpening, and a second pack before dispatch overwrites the first.
        /// </summary>
        private AllCardPackData allCardPackData;
        private CardData cardLevelUpCardData;
        /// <summary>
        /// Kept so that StopCoroutine can target the most recently started dispatch.
        /// </summary>
        private IEnumerator dispatchNextCommandEventEnumerator;

        public override void Initialize()
        {
            base.Initialize();
            // These commands are registered under the same PayoffCommandEvent keys that
            // DispatchNextCommandEvent dispatches. DestroySingleton removes all three.
            CommandCenter.Instance.AddCommand(PayoffCommandEvent.ShowCardLevelUp, new CardLevelUpCommand());
            CommandCenter.Instance.AddCommand(PayoffCommandEvent.ShowLevelUp, new LevelUpCommand());
            CommandCenter.Instance.AddCommand(PayoffCommandEvent.ShowCardOpening, new CardOpeningCommand());
            EventRelay.Register(this, typeof(CommandCenterEvents), typeof(PayoffEvents));
            RegisterToPlayerLevelUp();
            // The insertion order here decides priority when several flags are pending, because
            // the dispatcher walks a copy of this dictionary.
            payoffCommandSequence = new Dictionary<PayoffSequence, bool>
            {
                {PayoffSequence.CardLevelUp, false},
                {PayoffSequence.LevelUp, false},
                {PayoffSequence.CardOpening, false}
            };
            // Created up front so that DestroySingleton and IsSequenceCompleted have an enumerator
            // to stop even if no sequence has run.
            dispatchNextCommandEventEnumerator = DispatchNextCommandEvent();
        }

        private void RegisterToPlayerLevelUp()
        {
            PlayerLevel.OnLevelUp += OnLevelUp;
        }

        /// <summary>
        /// The level number is ignored. The relay routes the level-up back into HandleEvent, so it
        /// is flagged like the other payoff kinds.
        /// </summary>
        private void OnLevelUp(int level)
        {
            EventRelay.Dispatch(PayoffEvents.LevelUp);
        }

        public override void DestroySingleton()
        {
            CommandCenter.Instance.RemoveCommand<CardLevelUpCommand>(PayoffCommandEvent.ShowCardLevelUp, true);
            CommandCenter.Instance.RemoveCommand<LevelUpCommand>(PayoffCommandEvent.ShowLevelUp, true);
            CommandCenter.Instance.RemoveCommand<CardOpeningCommand>(PayoffCommandEvent.ShowCardOpening, true);
            payoffCommandSequence.Clear();
            payoffCommandSequence = null;
            PlayerLevel.OnLevelUp -= OnLevelUp;
            EventRelay.Unregister(this, typeof(CommandCenterEvents), typeof(PayoffEvents));
            // Stops any pending dispatch, which would otherwise read the dictionary set to null
            // above.
            CoroutineRunner.StopCoroutine(dispatchNextCommandEventEnumerator);
            base.DestroySingleton();
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is PayoffEvents)
            {
                switch ((PayoffEvents) gameEvent)
                {
                    case PayoffEvents.LevelUp:
                        payoffCommandSequence[PayoffSequence.LevelUp] = true;
                        break;
                    case PayoffEvents.CardPackOpening:
                        // The data must be a CardPack; any other type becomes null, and reading
                        // CardsDictionary then throws.
                        SaveCardPack(data as CardPack);
                        payoffCommandSequence[PayoffSequence.CardOpening] = true;
                        break;
                    case PayoffEvents.CardLevelUp:
                        // A payload that is not a CardData is stored as null and later sent as
                        // null with ShowCardLevelUp.
                        SaveCardLevelUpCardData(data as CardData);
                        payoffCommandSequence[PayoffSequence.CardLevelUp] = true;
                        break;
                    case PayoffEvents.TriggerPayoffSequence:
                        TriggerPayoffSequence();
                        break;
                    default:
                        break;
                }
            }
            else if (gameEvent is CommandCenterEvents)
            {
                var commandEvents = (CommandCenterEvents) gameEvent;
                switch (commandEvents)
                {
                    case CommandCenterEvents.CommandExecutionCompleted:
                        // Only the completion of one of the three payoff commands advances the
                        // sequence; other commands are ignored.
                        if (IsDataTypeAValidCommand(data))
                        {
                            TriggerPayoffSequence();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private bool IsDataTypeAValidCommand(object data)
        {
            return data is CardOpeningCommand || data is LevelUpCommand || data is CardLevelUpCommand;
        }

        private void SaveCardPack(CardPack cardPack)
        {
            // Copied into a new dictionary, so later changes to the pack's own dictionary do not
            // alter what is shown.
            allCardPackData.cardPackDictionary = new Dictionary<CardData, int>(cardPack.CardsDictionary);
            allCardPackData.cardPackData = cardPack.Data;
        }

        private void SaveCardLevelUpCardData(CardData cardData)
        {
            cardLevelUpCardData = cardData;
        }

        private void TriggerPayoffSequence()
        {
            // Besides checking the flags, IsSequenceCompleted stops the dispatch coroutine when
            // nothing is pending.
            if (IsSequenceCompleted())
            {
                EventRelay.Dispatch(PayoffEvents.SequenceCompleted);
                return;
            }

            //We need to wait for 1 extra frame to allow waiting for all command events to be deregistered.
            //We miss out on certain commands, as waiting for 1 extra frame causes us to miss it if we relied on
            //"Wait For End Of Frame"
            dispatchNextCommandEventEnumerator = DispatchNextCommandEvent();
            // A fresh enumerator is needed for each run, because a finished one cannot be
            // restarted.
            CoroutineRunner.RunCoroutine(dispatchNextCommandEventEnumerator);
        }

        private IEnumerator DispatchNextCommandEvent()
        {
            yield return null;

            // The loop walks a copy because writing false into the dictionary while enumerating it
            // would invalidate the enumerator.
            var payoffCommandSequenceCopy = new Dictionary<PayoffSequence, bool>(payoffCommandSequence);
            // Example: with LevelUp and CardOpening pending, this run sends ShowLevelUp. When
            // LevelUpCommand completes, the next run sends ShowCardOpening. When that command
            // completes, the next trigger finds no flags and dispatches SequenceCompleted.
            foreach (KeyValuePair<PayoffSequence, bool> command in payoffCommandSequenceCopy)
            {
                if (command.Value)
                {
                    switch (command.Key)
                    {
                        case PayoffSequence.CardLevelUp:
                            payoffCommandSequence[command.Key] = false;
                            EventRelay.Dispatch(PayoffCommandEvent.ShowCardLevelUp, cardLevelUpCardData);
                            // Only one command is dispatched per run. The rest wait for its
                            // CommandExecutionCompleted event.
                            yield break;
                        case PayoffSequence.LevelUp:
                            payoffCommandSequence[command.Key] = false;
                            EventRelay.Dispatch(PayoffCommandEvent.ShowLevelUp);
                            yield break;
                        case PayoffSequence.CardOpening:
                            payoffCommandSequence[command.Key] = false;
                            EventRelay.Dispatch(PayoffCommandEvent.ShowCardOpening, allCardPackData);
                            yield break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when no flag is set; an empty set of pending kinds counts as
        /// completed.
        /// </summary>
        private bool IsSequenceCompleted()
        {
            foreach (KeyValuePair<PayoffSequence, bool> command in payoffCommandSequence)
            {
                if (command.Value)
                {
                    return false;
                }
            }

            CoroutineRunner.StopCoroutine(dispatchNextCommandEventEnumerator);
            return true;
        }

        /// <summary>
        /// These declaration values do not set dispatch priority; the insertion order in Initialize
        /// does.
        /// </summary>
        private enum PayoffSequence
        {
            LevelUp,
            CardOpening,
            CardLevelUp
        }
    }
}
