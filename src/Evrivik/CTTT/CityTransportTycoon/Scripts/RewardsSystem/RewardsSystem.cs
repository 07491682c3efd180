/*
 * Grants rewards by turning a reward bundle into a queue of reward UIDs and then resolving each
 * UID against the game database. InitializeRewardsSystem must run before AwardRewardBundle, since
 * the shared static queue only exists between initialization and DestroyRewardSystem.
 * AwardRewardBundle enqueues every UID of the bundle and, unless told otherwise, drains the queue.
 * Each dequeued reward is applied by its type: it adds coins, adds credits, adds a single card, or
 * dispatches a card pack for opening.
 */
using System;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.RewardsSystem
{
    public static class RewardsSystem
    {
        /// <summary>
        /// Holds reward UIDs not yet applied; entries enqueued with processAwardQueue set to false
        /// stay here until a later call drains the queue.
        /// </summary>
        private static Queue<int> rewardsToAward;

        public static void InitializeRewardsSystem()
        {
            // The null check keeps a repeated initialization from discarding rewards that are
            // still queued.
            if (rewardsToAward == null)
            {
                rewardsToAward = new Queue<int>();
            }
            Core.Player.PlayerLevel.OnLevelUp += OnLevelUp;
        }

        public static void DestroyRewardSystem()
        {
            Core.Player.PlayerLevel.OnLevelUp -= OnLevelUp;
            if (rewardsToAward != null)
            {
                rewardsToAward.Clear();
                rewardsToAward = null;
            }
        }

        /// <summary>
        /// Returns the bundle's own UID array, not the rewards actually applied, so the caller gets
        /// it even when some UIDs later fail to resolve. Example: a bundle with rewards {3, 7} and
        /// processAwardQueue true enqueues 3 then 7 and applies both, in that order, before
        /// returning.
        /// </summary>
        public static int[] AwardRewardBundle(int rewardBundleId, bool processAwardQueue = true)
        {
            int[] rewards = Core.Singleton.BaseSingleton<CityTransportTycoon.Scripts.Data.StaticData.GameDatabase>.Instance.GetRewardBundleByUid(rewardBundleId).rewards;
            for (int i = 0, length = rewards.Length; i < length; i++)
            {
                rewardsToAward.Enqueue(rewards[i]);
            }
            if (processAwardQueue)
            {
                ProcessAwardQueue();
            }
            return rewards;
        }

        private static void ProcessAwardQueue()
        {
            while (rewardsToAward.Count > 0)
            {
                ProcessNextAward();
            }
        }

        private static void ProcessNextAward()
        {
            int rewardUid = rewardsToAward.Dequeue();
            Data.StaticData.Rewards.Reward reward = Core.Singleton.BaseSingleton<CityTransportTycoon.Scripts.Data.StaticData.GameDatabase>.Instance.GetRewardByUid(rewardUid);
            // An unknown UID has already been dequeued when the error is logged, so the loop in
            // ProcessAwardQueue moves on to the remaining entries.
            if (reward == null)
            {
                Core.Debugging.DebugTools.LogError("RewardsSystem - Invalid UID for RewardMap. No RewardMap found for UID " + rewardUid);
                return;
            }
            switch (reward.type)
            {
                case GeneratedEnums.RewardTypeEnum.Coin:
                    PlayerModule.Player.Wallet.AddCoins(reward.value);
                    break;
                case GeneratedEnums.RewardTypeEnum.Credit:
                    PlayerModule.Player.Wallet.AddCredits(reward.value);
                    break;
                case GeneratedEnums.RewardTypeEnum.Card:
                    Data.StaticData.Card.CardData cardByUid = Core.Singleton.BaseSingleton<CityTransportTycoon.Scripts.Data.StaticData.GameDatabase>.Instance.GetCardByUid(reward.value);
                    // Each Card reward adds exactly one copy of the card whose UID is stored in
                    // reward.value.
                    Core.Singleton.BaseSingleton<CityTransportTycoon.Scripts.Inventory.CardInventoryManager>.Instance.AddCard(cardByUid, 1);
                    break;
                case GeneratedEnums.RewardTypeEnum.CardPack:
                    Data.StaticData.Pack.CardPackData cardPackDataByUid = Core.Singleton.BaseSingleton<CityTransportTycoon.Scripts.Data.StaticData.GameDatabase>.Instance.GetCardPackDataByUid(reward.value);
                    // The opening event receives a second CardPack constructed from this one, and
                    // ConsumePack is then called on the first.
                    Inventory.CardPack pack = new Inventory.CardPack(cardPackDataByUid);
                    var pack2 = new Inventory.CardPack(pack);
                    Core.Events.EventRelay.Dispatch(Common.Events.PayoffEvents.CardPackOpening, pack2);
                    pack.ConsumePack();
                    break;
                default:
                    Core.Debugging.DebugTools.LogError("Reward Type not recognized. Nothing will be awarded to player.");
                    break;
            }
        }

        private static void OnLevelUp(int level)
        {
            if (level >= 2)
            {
                Core.Player.PlayerLevel.OnLevelUp -= OnLevelUp;
            }
        }
    }
}
