/*
 * Hosts the fixed set of MissionItem cards. On enable it lays out one card per active mission,
 * hooks the cards' claim, skip and fail callbacks, and wires the exit and dismissal buttons; it
 * undoes these hooks on disable. Each callback's int is a slot index shared by the missions array
 * and MissionSystem.ActiveMissions. Claims and skips broadcast a MissionEvent with the card's
 * current mission, play reward effects at the card's position and re-initialize the card at end of
 * frame; failures only re-initialize the card.
 */
using System.Collections;
using System.Collections.Generic;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MissionUI
{
    public class MissionView : BaseView
    {
        [SerializeField] MissionItem[] missions;
        [SerializeField] Button exitButton;

        [Space]
        [SerializeField] Button dismissalButton;

        /// <summary>
        /// Effect prefabs are loaded from Resources the first time the view is enabled and kept for
        /// later enables.
        /// </summary>
        GameObject coinsGetFXTemplate;
        GameObject starsGetFXTemplate;
        GameObject cardsGetFXTemplate;

        ScaleUpOnEnable scaleUpOnEnableComponent;

        void Awake()
        {
            scaleUpOnEnableComponent = GetComponentInChildren<ScaleUpOnEnable>();
            scaleUpOnEnableComponent.InitialScale = Vector3.one;
        }

        void OnEnable()
        {
            if (coinsGetFXTemplate == null)
            {
                coinsGetFXTemplate = Resources.Load<GameObject>(ResourceReference.LoadedData.FXCoinsReceived);
            }

            if (starsGetFXTemplate == null)
            {
                starsGetFXTemplate = Resources.Load<GameObject>(ResourceReference.LoadedData.FXStarsReceived);
            }

            if (cardsGetFXTemplate == null)
            {
                cardsGetFXTemplate = Resources.Load<GameObject>(ResourceReference.LoadedData.FXCreditCardsReceived);
            }

            var missionCount = BaseSingleton<MissionSystem>.Instance.ActiveMissions.Count;
            // Only slots that have a mission are filled and hooked. With 3 cards and 2 active
            // missions, cards 0 and 1 are initialized and card 2 is left untouched.
            for (int i = 0; i < missions.Length && i < missionCount; i++)
            {
                missions[i].InitializeView(BaseSingleton<MissionSystem>.Instance.ActiveMissions[i], i);
                RegisterCallbacks(missions[i]);
            }

            exitButton.onClick.AddListener(OnExitView);
            dismissalButton.onClick.AddListener(OnExitView);
        }

        void OnDisable()
        {
            exitButton.onClick.RemoveListener(OnExitView);
            dismissalButton.onClick.RemoveListener(OnExitView);

            // Every card is unhooked, including cards that were never registered because there
            // were fewer missions than cards; the null checks skip those.
            foreach (var mission in missions)
            {
                UnRegisterCallbacks(mission);
            }
        }

        void RegisterCallbacks(MissionItem missionItem)
        {
            missionItem.OnMissionClaimed += OnMissionClaimed;
            missionItem.OnMissionSkipped += OnMissionSkipped;
            missionItem.OnMissionFailed += OnMissionFailed;
        }

        void UnRegisterCallbacks(MissionItem mission)
        {
            if (mission.OnMissionClaimed != null)
            {
                mission.OnMissionClaimed -= OnMissionClaimed;
            }

            if (mission.OnMissionSkipped != null)
            {
                mission.OnMissionSkipped -= OnMissionSkipped;
            }
            if (mission.OnMissionFailed != null)
            {
                mission.OnMissionFailed -= OnMissionFailed;
            }
        }

        /// <summary>
        /// Closing returns input to Overview. The not-enough-credits path in MissionItem also
        /// closes this view but switches to WorldLocked.
        /// </summary>
        void OnExitView()
        {
            ViewManager.Instance.RemoveView(View.MissionView);

            EventRelay.Dispatch(MissionUIEvent.ExitedMissionView);

            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
        }

        void OnMissionFailed(int id)
        {
            StartCoroutine(UpdateMissionCard(id));
        }

        void OnMissionSkipped(int id)
        {
            EventRelay.Dispatch(MissionEvent.MissionSkipped, missions[id].CurrentMission);
            StartCoroutine(UpdateMissionCard(id));
            PlayRewardFX(id);
        }

        /// <summary>
        /// This runs from the card's button handler before MissionSystem is told of the claim, so
        /// the event and PlayRewardFX read the slot before the system handles it.
        /// </summary>
        void OnMissionClaimed(int id)
        {
            EventRelay.Dispatch(MissionEvent.MissionClaimed, missions[id].CurrentMission);
            StartCoroutine(UpdateMissionCard(id));
            PlayRewardFX(id);
        }

        /// <summary>
        /// Waiting until end of frame lets the MissionSystem call that follows the card callback
        /// finish first. The card is then rebuilt from whatever mission now occupies the slot.
        /// </summary>
        IEnumerator UpdateMissionCard(int id)
        {
            yield return new WaitForEndOfFrame();
            missions[id].InitializeView(BaseSingleton<MissionSystem>.Instance.ActiveMissions[id], id);
        }

        void PlayRewardFX(int missionID)
        {
            // Spawns one stars effect if the mission grants XP, then one effect per entry in the
            // reward bundle, chosen by reward type. All effects appear at the card's position and
            // are passed on through CityStatsEvent.PlayFX.
            var mission = BaseSingleton<MissionSystem>.Instance.ActiveMissions[missionID];

            if (mission.StaticData.Reward.RewardXp > 0)
            {
                GameObject starsFx = Instantiate(starsGetFXTemplate, missions[missionID].transform.position, Quaternion.identity);
                EventRelay.Dispatch(CityStatsEvent.PlayFX, starsFx);
            }

            int[] rewardContent = BaseSingleton<GameDatabase>.Instance.GetRewardBundleByUid(mission.StaticData.Reward.RewardId).rewards;

            for (int i = 0; i < rewardContent.Length; i++)
            {
                Reward reward = BaseSingleton<GameDatabase>.Instance.GetRewardByUid(rewardContent[i]);

                GameObject rewardFX;

                switch (reward.type)
                {
                    case RewardTypeEnum.Coin:
                        rewardFX = Instantiate(coinsGetFXTemplate, missions[missionID].transform.position, Quaternion.identity);
                        break;
                    case RewardTypeEnum.Credit:
                        rewardFX = Instantiate(cardsGetFXTemplate, missions[missionID].transform.position, Quaternion.identity);
                        break;
                    default:
                        rewardFX = null;
                        break;
                }

                EventRelay.Dispatch(CityStatsEvent.PlayFX, rewardFX);
            }
        }
    }
}
