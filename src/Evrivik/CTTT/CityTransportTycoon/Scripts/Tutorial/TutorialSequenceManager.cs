/*
 * Plays tutorial sequences one after another, resuming from saved progress. The next sequence is
 * the one after the last completed id stored in TutorialManager's save component. Each finished
 * sequence is saved before the next starts. When none remain, the tutorial is marked complete once
 * and the completion callback runs. Every progress read and write goes through
 * TutorialManager.Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class TutorialSequenceManager : ScriptableObject
    {
        /// <summary>
        /// Built on first use from TutorialSequences. If an id appears twice, the later entry wins.
        /// </summary>
        private Dictionary<string, ITutorialSequence> tutorialSequenceMap = new Dictionary<string, ITutorialSequence>();
        private ITutorialSequence currentSequence = null;

        public virtual List<ITutorialSequence> TutorialSequences { get; set; }
        public Action OnTutorialCompleted { get; set; }
        /// <summary>
        /// Read from the save data on every access rather than cached.
        /// </summary>
        public bool IstutorialCompleted { get => LoadTutorialCompleted();}

        public void StartNextSequence(Action onTutorialCompleted)
        {
            OnTutorialCompleted = onTutorialCompleted;            
            currentSequence = null;
            StartSequence(GetNextSequenceId());
        }

        public void SkipSequence()
        {
            // Requires a started sequence, because currentSequence stays null until StartSequence
            // finds one.
            currentSequence.Skip();
        }

        private void StartSequence(string sequenceID)
        {
            if (string.IsNullOrEmpty(sequenceID))
            {
                // This guard makes completion happen only once: calling Resume on a finished
                // tutorial saves nothing and invokes no callback.
                if (!LoadTutorialCompleted())
                {
                    SaveTutorialCompleted();
                    OnTutorialCompleted.SafeInvoke();
                }
                return;
            }
            if (tutorialSequenceMap.Count == 0)
            {
                InitializeSequenceMap();
            }
            // An unknown id leaves currentSequence null and starts nothing.
            if (tutorialSequenceMap.ContainsKey(sequenceID))
            {
                currentSequence = tutorialSequenceMap[sequenceID];
                currentSequence.StartSequence(OnSequenceCompleted);
            }
        }

        private void OnSequenceCompleted(string sequenceId)
        {
            // Saving first is what lets GetNextSequenceId advance, because it reads the saved id.
            SaveSequenceCompleted(sequenceId);
            StartSequence(GetNextSequenceId());
        }

        private void InitializeSequenceMap()
        {
            if (TutorialSequences != null && TutorialSequences.Count > 0)
            {
                foreach (ITutorialSequence tutorialSequence in TutorialSequences) {
                    tutorialSequenceMap[tutorialSequence.Id] = tutorialSequence;
                }
            }
        }

        private string GetNextSequenceId()
        {
            string lastCompletedSequenceId = LoadLastCompletedSequence();
            if (string.IsNullOrEmpty(lastCompletedSequenceId))
            {
                // With no saved progress, play starts at the first sequence, so TutorialSequences
                // must not be empty.
                return TutorialSequences[0].Id;
            } else
            {
                // Example: with sequences [intro, build, route], a saved "build" returns "route".
                // A saved "route", or an id not in the list, returns null, which completes the
                // tutorial.
                for (int sameSequenceIdx = 0; sameSequenceIdx < TutorialSequences.Count; ++sameSequenceIdx)
                {
                    if (TutorialSequences[sameSequenceIdx].Id == lastCompletedSequenceId)
                    {
                        if (TutorialSequences.Count > sameSequenceIdx + 1)
                        {
                            return TutorialSequences[sameSequenceIdx + 1].Id;
                        } else
                        {
                            break;
                        }
                    }
                }
            }
            return null;
        }
        
        private void SaveSequenceCompleted(string sequenceId)
        {
            TutorialManager.Instance.TutorialSaveComponent.SaveTutorialSequenceCompleted(sequenceId);
        }

        private string LoadLastCompletedSequence()
        {
            return TutorialManager.Instance.TutorialSaveComponent.GetLastCompletedSequence();
        }

        private void SaveTutorialCompleted()
        {
            TutorialManager.Instance.TutorialSaveComponent.SaveTutorialCompleted();
        }

        private bool LoadTutorialCompleted()
        {
            return TutorialManager.Instance.TutorialSaveComponent.LoadTutorialCompleted();
        }
    }
}
