/*
 * Describes one purchasable store offer, which TinyJSON deserializes from catalog bundle custom
 * data into the private fields marked Include. Properties expose those fields under different
 * names. IsValid decides whether an offer is live and unlocked for the player's current level, and
 * GetGraphic loads the offer's image from Resources.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using TinyJSON;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule
{
    [Serializable]
    public class StoreItem : BaseData, IComparable
    {
        private const string RESOURCE_IMAGE_PATH = "Sprites/Store/";

        /// <summary>
        /// StoreDatabase overwrites this from the catalog bundle's ItemId after deserialization, so
        /// any id in the JSON is not what the store keys on.
        /// </summary>
        [Include]
        private string itemId;
        [Include]
        public bool isLive;
        [Include]
        private int levelUnlock;
        [Include]
        private string seasonal;
        [Include]
        private bool oneTime;
        [Include]
        private string displayName;
        [Include]
        private string infoLocId;
        [Include]
        private string infoLocId2;
        [Include]
        private ShopCategoryEnum shopCategory;
        [Include]
        private string badge;
        [Include]
        private string displayedImage;
        [Include]
        private CurrencyTypeEnum priceType;
        [Include]
        private float pastPrice;
        [Include]
        private float price;
        [Include]
        private int articleAmountCoins;
        /// <summary>
        /// Exposed as AmountTickets and used as the number of credits granted for Credits offers.
        /// </summary>
        [Include]
        private int articleAmountTickets;
        /// <summary>
        /// Exposed as CardPackId and passed to GameDatabase to find the card pack data.
        /// </summary>
        [Include]
        private int articlePack;

        public StoreItem()
        {
        }

        /// <summary>
        /// Compares the current StoreItem object with another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.</returns>
        /// <exception cref="System.ArgumentException">Thrown when the other object is not a StoreItem.</exception>
        public int CompareTo(object obj)
        {
            if (obj is StoreItem)
            {
                StoreItem other = (StoreItem)obj;
                // Orders by string comparison of itemId. A null itemId on this instance throws
                // NullReferenceException, and a null obj fails the is check and reaches the
                // ArgumentException.
                return this.itemId.CompareTo(other.itemId);
            }
            throw new System.ArgumentException("[CardData::CompareTo] Object is not a StoreItem");
        }

        public string ItemId { get { return itemId; } set { itemId = value; } }
        public int LevelUnlock { get { return levelUnlock; } set { levelUnlock = value; } }
        public string Seasonal { get { return seasonal; } set { seasonal = value; } }
        public string DisplayName { get { return displayName; } set { displayName = value; } }
        public string DisplayedImage { get { return displayedImage; } set { displayedImage = value; } }
        public ShopCategoryEnum ShopCategory { get { return shopCategory; } set { shopCategory = value; } }
        public CurrencyTypeEnum PriceType { get { return priceType; } set { priceType = value; } }
        public float Price { get { return price; } set { price = value; } }
        public int AmountCoins { get { return articleAmountCoins; } set { articleAmountCoins = value; } }
        public int AmountTickets { get { return articleAmountTickets; } set { articleAmountTickets = value; } }
        public int CardPackId { get { return articlePack; } set { articlePack = value; } }

        public bool IsUnlocked()
        {
            // The check is inclusive: an item with levelUnlock 5 is unlocked once the player's
            // current level reaches 5.
            return levelUnlock <= Player.PlayerLevel.CurrentLevelData.currentLevel;
        }

        public bool IsValid()
        {
            return isLive && IsUnlocked();
        }

        public Sprite GetGraphic()
        {
            Sprite sprite = null;
            // Returns null without touching Resources when no image name is set; Resources.Load
            // also gives null when no sprite exists at the path.
            if (displayedImage != null && displayedImage != string.Empty)
            {
                sprite = Resources.Load<Sprite>(RESOURCE_IMAGE_PATH + displayedImage);
            }
            return sprite;
        }
    }
}
