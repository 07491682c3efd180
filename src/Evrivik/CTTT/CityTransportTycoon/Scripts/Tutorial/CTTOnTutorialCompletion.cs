/*
 * When OnTutorialCompleted is called, it grants the reward bundle set in the inspector and then
 * dispatches the payoff-sequence trigger event with a null payload.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.RewardsSystem;
using Evrivik.Core.Events;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class CTTOnTutorialCompletion : MonoBehaviour
    {
        [SerializeField]
        private int tutorialCompletionRewardBundleId;

        public void OnTutorialCompleted()
        {
            RewardsSystem.RewardsSystem.AwardRewardBundle(tutorialCompletionRewardBundleId, true);
            EventRelay.Dispatch(Common.Events.PayoffEvents.TriggerPayoffSequence, null);
        }
    }
}
