/*
 * Drives one mission card in the missions panel. InitializeView fills the text, progress, reward
 * and skip/claim bars from a Mission, and Update re-syncs the timer, progress and bars on each
 * frame while a mission is set. The claim and skip buttons are wired in OnEnable and unwired in
 * OnDisable. Claiming raises OnMissionClaimed with the card's slot Id and then tells MissionSystem
 * the mission's static Id. Skipping first checks credits and asks for confirmation through a
 * GameDialog, then spends the credits, raises OnMissionSkipped and tells MissionSystem; Update
 * reports a failed mission through OnMissionFailed.
 */
using System;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MissionUI
{
    public class MissionItem : MonoBehaviour
    {
        /// <summary>
        /// These callbacks carry the card's slot Id, not the mission's static data Id; the owning
        /// view uses it to index both its item array and the active mission list.
        /// </summary>
        public Action<int> OnMissionClaimed { get; set; }
        public Action<int> OnMissionSkipped { get; set; }
        public Action<int> OnMissionFailed { get; set; }

        public const string COMPLETE_LOC_ID = "mission__complete_for";
        const string YES_LOC_ID = "generic__yes";
        const string SKIP_POPUP_MESSAGE_LOC_ID = "mission__popup__skip_mission_message";
        const string SKIP_POPUP_TITLE_LOC_ID = "mission__popup__skip_mission_title";
        /// <summary>
        /// Only the reward at this index of the mission's reward bundle is shown on the card, even
        /// when the bundle holds more entries.
        /// </summary>
        const int FIRST_REWARD_INDEX = 0;

        [SerializeField] Text missionObjectiveText;
        [SerializeField] Image missionIcon;
        [SerializeField] Text missionTimerText;
        [SerializeField] Image progressBar;
        [SerializeField] Text progressAmountText;
        [SerializeField] Text skipAmountText;
        [SerializeField] GameObject badge;
        [SerializeField] Button skipButton;
        [SerializeField] Button claimButton;
        [SerializeField] GameObject skipBar;
        [SerializeField] GameObject claimBar;

        [Header("Reward")]
        [SerializeField] Text rewardXpText;
        [SerializeField] GameObject rewardCoinIcon;
        [SerializeField] GameObject rewardPackIcon;
        [SerializeField] GameObject rewardCreditsIcon;
        [SerializeField] Text rewardCoinText;

        MissionActionImages missionActionImages;

        public int Id { get; set; }

        public Mission.Mission CurrentMission { get; set; }

        /// <summary>
        /// Listeners are added here and removed in OnDisable, so repeated enables do not stack
        /// handlers on the buttons.
        /// </summary>
        public void OnEnable()
        {
            skipButton.onClick.AddListener(OnSkipButtonPressed);
            claimButton.onClick.AddListener(OnClaimButtonPressed);
        }

        void OnClaimButtonPressed()
        {
            // A card with no mission assigned ignores the click. The local callback runs before
            // MissionSystem is told, so listeners act before the system handles the claim.
            if (CurrentMission != null)
            {
                OnMissionClaimed.SafeInvoke(Id);
                BaseSingleton<MissionSystem>.Instance.OnMissionClaimed(CurrentMission.StaticData.Id);
            }
        }

        void OnSkipButtonPressed()
        {
            if (CurrentMission != null)
            {
                // The cost is checked against the wallet before any dialog appears. With enough
                // credits the player gets a confirmation; otherwise an error dialog appears whose
                // accept button leads to the store.
                var skipCost = CurrentMission.StaticData.SkipData.SkipAmount;
                var playerHasEnoughCredit = Player.Wallet.CheckCreditSolvency(skipCost);

                if (playerHasEnoughCredit)
                {
                    ShowSkipConfirmationDialog(skipCost);
                }
                else
                {
                    var localization = BaseSingleton<Localization>.Instance;

                    var data = new GameDialogData(localization.GetLocalizedString("generic__error__not_enough_credit"))
                    {
                        title = localization.GetLocalizedString("generic__error__not_enough_currency_title"),
                        acceptButtonString = localization.GetLocalizedString(YES_LOC_ID),
                        shouldDismissOnAcceptClicked = true,
                    };

                    // Accepting this dialog leaves the mission view for the store instead of
                    // retrying the skip.
                    data.acceptButtonCallback += OnNotEnoughCreditsDialog;

                    ViewManager.Instance.AddView(View.GameDialog, data);
                }
            }
        }

        void OnNotEnoughCreditsDialog(object data)
        {
            // Follows the same steps as the mission view's own exit (remove the view, announce the
            // exit), but also opens the store and switches input to WorldLocked rather than
            // Overview.
            ViewManager.Instance.RemoveView(View.MissionView);

            EventRelay.Dispatch(MissionUIEvent.ExitedMissionView);

            ViewManager.Instance.AddView(View.StoreView);

            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.WorldLocked);
        }

        void ShowSkipConfirmationDialog(int skipCost)
        {
            var localization = BaseSingleton<Localization>.Instance;
            // The skip cost is passed as a format argument, so the message shows the same amount
            // the wallet was checked against.
            var message = localization.GetLocalizedString(SKIP_POPUP_MESSAGE_LOC_ID, skipCost);

            var data = new GameDialogData(message)
            {
                title = localization.GetLocalizedString(SKIP_POPUP_TITLE_LOC_ID),
                acceptButtonString = localization.GetLocalizedString(YES_LOC_ID),
                shouldDismissOnAcceptClicked = true
            };

            data.acceptButtonCallback += OnSkipConfirmed;
            ViewManager.Instance.AddView(View.GameDialog, data);
        }

        /// <summary>
        /// Runs only after the player accepts the confirmation. The cost is read again from
        /// CurrentMission. Credits are spent before the view and MissionSystem hear of the skip, in
        /// the same local-then-system order as a claim.
        /// </summary>
        void OnSkipConfirmed(object data = null)
        {
            if (CurrentMission != null)
            {
                var skipCost = CurrentMission.StaticData.SkipData.SkipAmount;
                Player.Wallet.SpendCredits(skipCost);
                OnMissionSkipped.SafeInvoke(Id);
                BaseSingleton<MissionSystem>.Instance.OnMissionSkipped(CurrentMission.StaticData.Id);
            }
        }

        public void OnDisable()
        {
            skipButton.onClick.RemoveListener(OnSkipButtonPressed);
            claimButton.onClick.RemoveListener(OnClaimButtonPressed);
            if (CurrentMission != null)
            {
                // Leaving the card clears the mission's new flag. InitializeView shows the badge
                // from IsNew, so the badge stays hidden the next time this mission is laid out.
                CurrentMission.IsNew = false;
            }
        }

        /// <summary>
        /// The owning view calls this for the initial layout and again after a claim or skip, to
        /// show whatever mission now sits in the slot. Bar visibility is set only for InProgress
        /// and Completed; any other state leaves the bars as they were.
        /// </summary>
        public void InitializeView(Mission.Mission mission, int id)
        {
            Id = id;
            CurrentMission = mission;

            missionObjectiveText.text = MissionViewUtil.CreateMissionObjectiveText(CurrentMission);
            progressBar.fillAmount = mission.Objective.CurrentAmount / mission.Objective.GoalAmount;
            // Tutorial missions show no timer.
            missionTimerText.gameObject.SetActive(mission.StaticData.Type != MissionTypeEnum.Tutorial);
            missionTimerText.text = MissionViewUtil.CreateMissionTimerText(CurrentMission);
            // For example, 3 of 10 done reads "3 / 10". Update compares against this same format
            // to detect progress changes.
            progressAmountText.text = $"{mission.Objective.CurrentAmount} / {mission.Objective.GoalAmount}";

            rewardXpText.text = mission.StaticData.Reward.RewardXp.ToString();

            // Looks up the mission's reward bundle, takes the uid of its first entry, then
            // resolves that uid to the reward shown on the card.
            var rewardBundle = BaseSingleton<GameDatabase>.Instance.GetRewardBundleByUid(mission.StaticData.Reward.RewardId);
            var rewardItemId = rewardBundle.rewards[FIRST_REWARD_INDEX];
            var reward = BaseSingleton<GameDatabase>.Instance.GetRewardByUid(rewardItemId);

            SetReward(reward);

            skipAmountText.text = BaseSingleton<Localization>.Instance.GetLocalizedString(COMPLETE_LOC_ID,
                mission.StaticData.SkipData.SkipAmount);

            missionIcon.sprite = MissionViewUtil.GetMissionImage(CurrentMission);
            badge.SetActive(CurrentMission.IsNew);

            if (mission.CurrentState == MissionState.InProgress)
            {
                // While the mission is in progress, the skip bar and button follow the mission's
                // Skippable flag and claiming is disabled.
                skipBar.SetActive(mission.StaticData.SkipData.Skippable);
                skipButton.interactable = mission.StaticData.SkipData.Skippable;

                claimBar.SetActive(false);
                claimButton.interactable = false;
            }

            if (mission.CurrentState == MissionState.Completed)
            {
                skipBar.SetActive(false);
                skipButton.interactable = false;

                claimBar.SetActive(true);
                claimButton.interactable = true;
            }
        }

        /// <summary>
        /// Polls the mission on each frame instead of subscribing to changes. UI elements are
        /// written only when their value differs, so most frames do nothing but comparisons.
        /// </summary>
        public void Update()
        {
            if (CurrentMission == null)
                return;

            var missionTimerTextValue = MissionViewUtil.CreateMissionTimerText(CurrentMission);
            if (missionTimerText.text != missionTimerTextValue)
            {
                missionTimerText.text = missionTimerTextValue;
            }

            var progressAmountTextValue = $"{CurrentMission.Objective.CurrentAmount} / {CurrentMission.Objective.GoalAmount}";
            if (progressAmountTextValue != progressAmountText.text)
            {
                progressAmountText.text = progressAmountTextValue;
                // The fill is recomputed only when the progress text changed, so the bar and the
                // label move together.
                progressBar.fillAmount = CurrentMission.Objective.CurrentAmount / CurrentMission.Objective.GoalAmount;
            }

            // Moves the bars toward the current state. A mission that completes while the panel is
            // open switches from skip to claim without a new InitializeView, and a completed
            // mission also loses its timer.
            if (CurrentMission.CurrentState == MissionState.InProgress)
            {
                if (!skipBar.activeSelf)
                {
                    skipBar.SetActive(CurrentMission.StaticData.SkipData.Skippable);
                }

                if (claimBar.activeSelf)
                {
                    claimBar.SetActive(false);
                }
            }

            if (CurrentMission.CurrentState == MissionState.Completed)
            {
                if (skipBar.activeSelf)
                {
                    skipBar.SetActive(false);
                }

                if (!claimBar.activeSelf)
                {
                    claimBar.SetActive(true);
                }

                if (!claimButton.interactable)
                {
                    claimButton.interactable = true;
                }

                if (missionTimerText.IsActive())
                {
                    missionTimerText.gameObject.SetActive(false);
                }
            }

            // The failure callback is raised on each frame in which the state is Failed. The
            // owning view responds by re-initializing the slot at end of frame.
            if (CurrentMission.CurrentState == MissionState.Failed)
            {
                OnMissionFailed.SafeInvoke(Id);
            }
        }

        /// <summary>
        /// All three icons are hidden first, so only the icon matching the reward type ends up
        /// visible. The same text field holds the amount for coins and credits and a resolved name
        /// for cards and packs, which share the pack icon. Types not listed fall back to the coin
        /// layout.
        /// </summary>
        void SetReward(Reward reward)
        {
            rewardCoinIcon.SetActive(false);
            rewardPackIcon.SetActive(false);
            rewardCreditsIcon.SetActive(false);

            switch (reward.type)
            {
                case RewardTypeEnum.Coin:
                    rewardCoinText.text = reward.value.ToString();
                    rewardCoinIcon.SetActive(true);
                    break;
                case RewardTypeEnum.Credit:
                    rewardCoinText.text = reward.value.ToString();
                    rewardCreditsIcon.SetActive(true);
                    break;
                case RewardTypeEnum.Card:
                    rewardCoinText.text = MissionViewUtil.GetCardName(reward.value);
                    rewardPackIcon.SetActive(true);
                    break;
                case RewardTypeEnum.CardPack:
                    rewardCoinText.text = MissionViewUtil.GetCardPackName(reward.value);
                    rewardPackIcon.SetActive(true);
                    break;
                default:
                    rewardCoinText.text = reward.value.ToString();
                    rewardCoinIcon.SetActive(true);
                    break;
            }
        }
    }
}
