/*
 * Keeps one lazily created pool of CardButton instances, loaded from a Resources prefab and
 * reached through the static AcquireCard and Recycle. The pool lives until a
 * GameEvent.DoKillAsyncOperations is relayed. That event unregisters the pool, destroys it and
 * clears the instance, so the next call builds a fresh one.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.Core.Events;
using System;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
    public class CardButtonPool : IEventObserver
    {
        private const string CARD_BUTTON_ASSET_PATH = "UIElements/Cards/CardButton";
        private const int INITIAL_POOL_SIZE = 4;

        private static CardButtonPool instanceRef;
        private Pool<CardButton> pool;

        
        private readonly Type[] relayEventTypes = new Type[]
        {
            typeof(GameEvent)
        };

        /// <summary>
        /// Runs on first access to Instance; registers for GameEvent relays and creates the pool
        /// with 4 initial entries from the prefab.
        /// </summary>
        private CardButtonPool()
        {
            EventRelay.Register(this, relayEventTypes);

            var cardButtonPoolAsset = Resources.Load<GameObject>(CARD_BUTTON_ASSET_PATH);
            pool = new Pool<CardButton>(INITIAL_POOL_SIZE, cardButtonPoolAsset, null, true);
        }

        private static CardButtonPool Instance
        {
            get
            {
                // Created on demand, including after Dispose has cleared instanceRef.
                if (instanceRef == null)
                {
                    instanceRef = new CardButtonPool();
                }

                return instanceRef;
            }
        }


        public static CardButton AcquireCard()
        {
            return Instance.AcquireInternal();
        }

        public static void Recycle(CardButton card)
        {
            Instance.RecycleInternal(card);
        }
        


        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is GameEvent gameEvt)
            {
                switch (gameEvt)
                {
                    case GameEvent.DoKillAsyncOperations:
                        Dispose();
                        break;
                }
            }
        }

        private CardButton AcquireInternal()
        {
            return pool.Acquire();
        }

        private void RecycleInternal(CardButton card)
        {
            pool.Recycle(card);
        }

        /// <summary>
        /// Unregisters first so no further events reach a disposed pool; pool.Destroy is passed
        /// true and the field is then nulled.
        /// </summary>
        private void Dispose()
        {
            EventRelay.Unregister(this, relayEventTypes);

            if (pool != null)
            {
                pool.Destroy(true);
                pool = null;
            }
            
            instanceRef = null;
        }
    }
}
