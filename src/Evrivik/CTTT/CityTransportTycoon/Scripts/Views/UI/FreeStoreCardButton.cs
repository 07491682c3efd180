/*
 * Button for a free timed card pack. Init shows the title and the card count of the first card
 * pack in the reward bundle. It also starts a ButtonCooldown from the next-collectable time saved
 * in PlayerPrefs, or from the current time when none is saved. A click saves a new
 * next-collectable time, awards the bundle and dispatches analytics, payoff and collected events.
 * The cooldown's IsReady callback dispatches FreeCardPackAvailable, and both listeners are
 * attached only while the component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UPool;

using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.RewardsSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.L10N;
using Evrivik.Core.Events;
using Evrivik.Core.Time;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI {
	[RequireComponent (typeof(Button))]
    public class FreeStoreCardButton : MonoBehaviour, IPoolable {
        [SerializeField] private Image iconImage;
        [SerializeField] public Text title;
        [SerializeField] public Text contentText;
        [SerializeField] private Text price;

        private TimedPackData storeData;
        private AbstractPool owner;
		
		private ButtonCooldown cooldownBehaviour;
		private Button button;

        //======================================================

        private void Awake() {
            // Awake runs before the first OnEnable, so these references exist when the listeners
            // are attached.
            button = GetComponent<Button>();

			cooldownBehaviour = GetComponent<ButtonCooldown>();
		}

		private void ReadyToBeCollected() {
			EventRelay.Dispatch(StoreEvent.FreeCardPackAvailable);
		}

		public void OnEnable() {
			button.onClick.AddListener(OnClick);
			cooldownBehaviour.IsReady += ReadyToBeCollected;
		}

		public void OnDisable() {
			button.onClick.RemoveListener(OnClick);
			cooldownBehaviour.IsReady -= ReadyToBeCollected;
		}

		//======================================================
		public void Init(TimedPackData data) {
            storeData = data;

            if (data != null) {
                title.text = Localization.Instance.GetLocalizedString(data.titleLocId);
                SetContent(data);

				if (cooldownBehaviour != null) {
				    // One PlayerPrefs key holds the time, so every instance shares the same
				    // cooldown. The time is written with DateTime.ToString and read back with
				    // DateTime.Parse.
				    var nextCollectableTime = PlayerPrefs.HasKey("BetaButtonCooldownTimeStamp") ? 
                        DateTime.Parse(PlayerPrefs.GetString("BetaButtonCooldownTimeStamp")) : 
                        TimeManager.Instance.CurrentTime;
					cooldownBehaviour.SetupCooldown(nextCollectableTime, data.cooldown);
				}
            }
        }

        //======================================================
        public void Recycle() {
            owner.Recycle(this);
        }

        //======================================================
        private void SetContent(TimedPackData data) {
            // Stays 0 when no reward in the bundle refers to a card pack. Each reward's value is
            // looked up as a card pack uid.
            int numberOfCardsInPack = 0;
            int[] rewards = GameDatabase.Instance.GetRewardBundleByUid(data.rewardId).rewards;

            for (int i = 0, count = rewards.Length; i < count; ++i) {
                Reward reward = GameDatabase.Instance.GetRewardByUid(rewards[i]);

                if (reward != null) {
                    CardPackData cpd = GameDatabase.Instance.GetCardPackDataByUid(reward.value);

                    if (cpd != null) {
                        numberOfCardsInPack = cpd.total;
                        // Assuming we need only the first card pack from the bundle
                        break;
                    }
                }
            }

            contentText.text = Localization.Instance.GetLocalizedString("card_pack__count", numberOfCardsInPack);
        }

        private void OnClick() {
            // Before Init, or after Init with null data, a click does nothing.
            if (storeData == null) {
                return;
            }

            if (cooldownBehaviour != null) {
                // The cooldown is in seconds: 3600 puts the next collection one hour ahead of now.
                // The time is saved before the bundle is awarded.
                var nextCollectableTime = (TimeManager.Instance.CurrentTime + new TimeSpan(0, 0, cooldownBehaviour.Cooldown)).ToString();
				PlayerPrefs.SetString("BetaButtonCooldownTimeStamp", nextCollectableTime);
				PlayerPrefs.Save();
			}
            RewardsSystem.RewardsSystem.AwardRewardBundle(storeData.rewardId, true);

            EventRelay.Dispatch(AnalyticEvents.CardPackFromShop);

            EventRelay.Dispatch(PayoffEvents.TriggerPayoffSequence);
            EventRelay.Dispatch(StoreEvent.FreeCardPackCollected);
        }

        //===================================================
        #region Poolable Interface
        void IPoolable.Destroy() {
            Destroy(gameObject);
        }

        void IPoolable.Init(AbstractPool owner) {
            this.owner = owner;
        }

        void IPoolable.OnAllocate() { }

        void IPoolable.OnDeallocate() { }
        #endregion
    }
}
