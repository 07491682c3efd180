using System;
using System.Collections.Generic;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.SaveSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using TinyJSON;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory
{
    public class CardPack : ISerializedData
    {
        private CardPackData data;

        private Dictionary<CardData, int> cards;

        public CardPack( CardPackData sourcePack )
        {
            cards = new Dictionary<CardData, int>();
            data = sourcePack;
            Generate();

        }

        public CardPack( CardPack srcPack )
        {
            cards = new Dictionary<CardData, int>(srcPack.cards);
            data = srcPack.data;
        }

        private CardPack()
        {
            cards = new Dictionary<CardData, int>();
        }

        [Include]
        private int PackUid
        {
            get { return data.uid; }
            set { data = GameDatabase.Instance.GetCardPackDataByUid(value); }
        }

        [Include]
        private Dictionary<int, int> CardUids
        {
            get { return cards.ToDictionary(pair => pair.Key.uid, pair => pair.Value); }
            set { cards = value.ToDictionary(pair => GameDatabase.Instance.GetCardByUid(pair.Key), pair => pair.Value); }
        }

        public Dictionary<CardData, int> CardsDictionary => cards;

        public string Name => data.locId;

        public CardPackData Data => data;

        public List<CardData> GetCardsList()
        {
            return new List<CardData>( cards.Keys );
        }

        public int GetCardCount ()
        {
            int cardCount = 0;

            foreach ( KeyValuePair<CardData, int> pair in cards )
            {
                cardCount += pair.Value;
            }

            return cardCount;
        }

        public int GetUniqueCardCount()
        {
            return cards.Count;
        }

        public void ConsumePack()
        {
            EventRelay.Dispatch( CardPackEvent.OpenPack , null );
            CardInventoryManager.Instance.AddCards( cards );

            SaveSystem.Save( SaveType.PackInventory );

            cards.Clear();
        }

        /// <summary>
        /// turns packSO data into a set of cards
        /// </summary>
        private void Generate()
        {
            var rarityMultipliers = new int[] {
                1,
                Mathf.RoundToInt(data.forcedCommonMultiplier),
                Mathf.RoundToInt(data.forcedRareMultiplier),
                Mathf.RoundToInt(data.forcedEpicMultiplier),
                Mathf.RoundToInt(data.forcedLegendaryMultiplier),
                1
            };

            AddCardsOfRarity(CardRarityEnum.Common, data.forcedCommon, rarityMultipliers);
            AddCardsOfRarity(CardRarityEnum.Rare, data.forcedRare, rarityMultipliers);
            AddCardsOfRarity(CardRarityEnum.Epic, data.forcedEpic, rarityMultipliers);
            AddCardsOfRarity(CardRarityEnum.Legendary, data.forcedLegendary, rarityMultipliers);

            AddCardsOfType(CardTypeEnum.Vehicle, data.forcedVehicles, rarityMultipliers);
            AddCardsOfType(CardTypeEnum.Landmark, data.forceLandmarks, rarityMultipliers);
            AddCardsOfType(CardTypeEnum.Park, data.forcedParks, rarityMultipliers);
            AddCardsOfType(CardTypeEnum.ModBuilding, data.forcedModBuildings, rarityMultipliers);
            AddCardsOfType(CardTypeEnum.Depot, data.forcedDepot, rarityMultipliers);

            for (var i = 0; i < data.forcedCardId.Length; i++)
            {
                if (data.forcedCardId[i] != -1)
                {
                    AddCard(GameDatabase.Instance.GetCardByUid( data.forcedCardId[i] ), data.forcedCardMultiplier);
                }
            }

            var cardCount = Mathf.FloorToInt(data.total);
            var filler = cardCount - GetCardCount();

            if (filler > 0)
            {
                var fillerAttemptCount = data.maxFillerAmount;

                //and the rarity of these cards is weighted randomly
                CardData filler_card = null;
                var cardRarityMultiplier = 0;

                while (filler > 0 && fillerAttemptCount > 0)
                {
                    var rarity = GetWeightedRarityForFillerCard();
                    filler_card = GetRandomCardOfRarity( rarity, true);
                    if (filler_card == null)
                    {
                        fillerAttemptCount--;
                        continue;
                    }
                    cardRarityMultiplier = rarityMultipliers[(int) filler_card.CardRarity];
                    AddCard(filler_card, cardRarityMultiplier);
                    filler -= cardRarityMultiplier;
                    fillerAttemptCount--;
                }
            }
        }

        /// <summary>
        /// Helper for Generate() to guarantee there are a certain amount of each rarity in the pack
        /// </summary>
        /// <param name="rarity"></param>
        /// <param name="amount"></param>
        /// <param name="forcedRarityMultipliers"></param>
        private void AddCardsOfRarity(CardRarityEnum rarity, int amount, int[] forcedRarityMultipliers)
        {

            for (var i = 0; i < amount; i++)
            {
                var card = GetRandomCardOfRarity( rarity);
                if (card != null)
                    AddCard(card, forcedRarityMultipliers[(int) rarity]);
                else
                {
                    Debug.LogError("[AddCardsOfRarity] - Error, no card of rarity " + rarity);
                }
            }
        }

        /// <summary>
        /// Helper for Generate() to guarantee there are a certain amount of each type in the pack
        /// </summary>
        /// <param name="type"></param>
        /// <param name="amount"></param>
        /// <param name="forcedRarityMultipliers"></param>
        private void AddCardsOfType(CardTypeEnum type, int amount, int[] forcedRarityMultipliers)
        {
            for (var i = 0; i < amount; i++)
            {
                var card = GetRandomCardOfType(type);
                if (card != null)
                    AddCard(card, forcedRarityMultipliers[(int) card.CardRarity]);
                else
                {
                    Debug.LogError("[AddCardsOfRarity] - Error, no card of type " + type);
                }
            }
        }

        /// <summary>
        /// Self-explanatory
        /// </summary>
        /// <param name="card"></param>
        /// <param name="amount"></param>
        private void AddCard( CardData card , int amount )
        {
            if (card != null)
            {
                if ( cards.ContainsKey(card) )
                {
                    cards[card] += amount;
                }
                else
                {
                    cards.Add(card, amount);
                }
            }
        }

        private bool IsCardValidForThisPack( CardData cardData )
        {
            if ( !cardData.isLive || !cardData.IsUnlocked() ) //Don't include cards that haven't been released or unlocked by the player
            {
                return false;
            }
            
            if ( data.excludeVehicles && cardData.CardType == CardTypeEnum.Vehicle ) //Don't add this card if we want to exclude vehicles
            {
                return false;
            }

            if ( data.excludeLandmarks && cardData.CardType == CardTypeEnum.Landmark ) //Don't add this card if we want to exclude landmark
            {
                return false;
            }
            
            if ( data.excludeParks && cardData.CardType == CardTypeEnum.Park ) //Don't add this card if we want to exclude parks
            {
                return false;
            }
            
            if ( data.excludeModBuildings && cardData.CardType == CardTypeEnum.ModBuilding ) //Don't add this card if we want to exclude mod buildings
            {
                return false;
            }

            if ( data.excludeDepot && cardData.CardType == CardTypeEnum.Depot ) //Don't add this card if we want to exclude depots
            {
                return false;
            }

            if ( cardData.Weight == 0 ) //Cards without weight can never be picked
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a pseudorandomly selected card of the specified rarity
        /// If there are no cards avaible with the specified rarity (probably because the rarity ratings in the database were misconfigured)
        /// this method will fail forwards and return a rare instead of an epic, or a commmon instead of a rare, etc.
        /// </summary>
        /// <param name="dropRarityWhenNotFound">If set to true, this method, if it doesn't have any cards of the specified
        /// rarity will try to select a lower rarity. If set to false, this method will simply return null when there isn't
        /// any cards of the specified rarity.</param>
        /// <param name="rarity"></param>
        /// <returns>CardData, or null if no card was found</returns>
        private CardData GetRandomCardOfRarity( CardRarityEnum rarity , bool dropRarityWhenNotFound = true)
        {
            List<CardData> cardsOfRarity = GameDatabase.Instance.GetCardsByRarity(rarity);

            if (dropRarityWhenNotFound)
            {
                var validOnly = cardsOfRarity.Where( x => IsCardValidForThisPack(x) );

                while (!validOnly.Any())
                {
                    switch ( rarity )
                    {
                        case CardRarityEnum.Legendary:
                            rarity = CardRarityEnum.Epic;
                            break;
                        case CardRarityEnum.Epic:
                            rarity = CardRarityEnum.Rare;
                            break;
                        case CardRarityEnum.Rare:
                            rarity = CardRarityEnum.Common;
                            break;
                        default:
                            rarity = CardRarityEnum.None;
                            break;
                    }

                    if (rarity == CardRarityEnum.None) break;
                        
                    Debug.Log("[GetRandomCardOfRarity] - no" + rarity.ToString() + "cards available, trying to get lower rarity cards instead.");
                    cardsOfRarity = GameDatabase.Instance.GetCardsByRarity( rarity );
                    validOnly = cardsOfRarity.Where( x => IsCardValidForThisPack(x) );
                }
            }

            return GetRandomCard(cardsOfRarity);
        }

        /// <summary>
        /// Returns a pseudo-randomly selected card of the given type
        /// If there is no cards of the selected type, this will return null
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private CardData GetRandomCardOfType( CardTypeEnum type )
        {
            var cardsOfType = GameDatabase.Instance.GetCardsByType(type);
            return GetRandomCard(cardsOfType);
        }

        /// <summary>
        /// Returns a pseudo-randomly selected card
        /// </summary>
        /// <returns></returns>
        private CardData GetRandomCard()
        {
            var cardsList = GameDatabase.Instance.CardDatabase.Values.ToList();
            return GetRandomCard( cardsList );
        }

        private CardData GetRandomCard(List<CardData> cardsToPickFrom)
        {
            var validOnly = cardsToPickFrom.Where( x => IsCardValidForThisPack(x) );

            if (!validOnly.Any()) return null;

            var totalWeight = 0;
            var cardsCumulativeCounts = new List<int>();

            var validCardsCount = validOnly.Count();
            for (var i = 0; i < validCardsCount; i++)
            {
                totalWeight += validOnly.ElementAt(i).Weight;
                cardsCumulativeCounts.Add(totalWeight);
            }

            var r = Random.Range(0, totalWeight);
            for (var i = 0; i < validCardsCount; i++)
            {
                if (r < cardsCumulativeCounts[i])
                {
                    return validOnly.ElementAt(i);
                }
            }
            DebugTools.LogError("[GetRandomCard] Error: the weighted randomization failed to return a card!");
            return null;

        }

        
        /// <summary>
        /// Weighted randomization of card rarity
        /// </summary>
        /// <returns></returns>
        private CardRarityEnum GetWeightedRarityForFillerCard()
        {
            int totalWeight = 0;
            Dictionary<CardRarityEnum, int> cardRarityWeights = new Dictionary<CardRarityEnum, int>();

            totalWeight += data.fillerWeightCommon;
            cardRarityWeights.Add(CardRarityEnum.Common, totalWeight);
            totalWeight += data.fillerWeightRare;
            cardRarityWeights.Add(CardRarityEnum.Rare, totalWeight);
            totalWeight += data.fillerWeightEpic;
            cardRarityWeights.Add(CardRarityEnum.Epic, totalWeight);
            totalWeight += data.fillerWeightLegendary;
            cardRarityWeights.Add(CardRarityEnum.Legendary, totalWeight);


            var r = Random.Range(0, totalWeight);
            foreach (KeyValuePair<CardRarityEnum, int> cardRarityWeight in cardRarityWeights)
            {
                if (r < cardRarityWeight.Value)
                {
                    return cardRarityWeight.Key;
                }
            }
            DebugTools.LogError("[GetWeightedRarityForFillerCard] Error: the weighted randomization failed to return a rarity!");
            return CardRarityEnum.None;
        }
    }
}
