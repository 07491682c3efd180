/*
 * Abstract base for static entity definitions loaded with TinyJSON. It holds the footprint sizes,
 * the unlock fields used through ILockableContent, and a card id set after loading, and it orders
 * entities by uid. Each subclass supplies its own asset path and save data type.
 */
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Singleton;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities
{
    [Serializable]
    public abstract class EntityData : BaseData, ILockableContent, IComparable
    {
        [TinyJSON.Include]
        protected string fi;

        [TinyJSON.Include]
        protected int height;

        [TinyJSON.Include]
        protected int length;
        [TinyJSON.Include]
        protected int width;

        /// <summary>
        /// Unlock condition for a given type of entity.
        /// </summary>
        [TinyJSON.Exclude]
        private int cardId;

        /// <summary>
        /// Unlock condition for a given type of entity.
        /// </summary>
        [TinyJSON.Include]
        public int contentUnlockCondition { get; set; }

        /// <summary>
        /// Determines if the user has the right level to open buildings.
        /// </summary>
        [TinyJSON.Include]
        public int unlockValue { get; set; }

        /// <summary>
        /// The lockable-content id is the uid converted to a string, and it is reachable only
        /// through the interface.
        /// </summary>
        [TinyJSON.Exclude]
        string ILockableContent.Id { get { return this.uid.ToString(); } }

        public int Width { get { return this.width; } }

        public int Length { get { return this.length; } }

        public int Height { get { return this.height; } }

        public abstract Type SaveDataType { get; }

        /// <summary>
        /// Looks the card up in GameDatabase on every read. cardId is excluded from JSON, so
        /// SetupCardId must run first or the lookup uses the default id 0.
        /// </summary>
        public Scripts.Data.StaticData.Card.CardData CardData { get { return Scripts.Data.StaticData.GameDatabase.Instance.GetCardByUid(cardId); } }
        public abstract string GetAssetPath();

        public void SetupCardId(int id)
        {
            this.cardId = id;
        }

        public int CompareTo(object obj)
        {
            if (obj is EntityData)
            {
                EntityData entity = (EntityData)obj;
                // Sorting compares uid alone, so two entities with the same uid count as equal;
                // for example, uids 3 and 7 give a negative result.
                return this.uid.CompareTo(entity.uid);
            }

            // Any other object ends up here, and so does null, because the is test fails for both.
            throw new ArgumentException("[EntityData::CompareTo] Object is not an EntityData");
        }
    }
}
