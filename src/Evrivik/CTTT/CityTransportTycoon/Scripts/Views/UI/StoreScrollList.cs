/*
 * Store list built from pooled cards: AddItem collects StoreItem and TimedPackData entries in one
 * mixed list, and RefreshDisplay rebuilds the child buttons from it in list order, a
 * StoreCardButton per StoreItem and a FreeStoreCardButton per timed pack. Initialize must run
 * before any refresh, since it creates both pools under this transform. Buttons in use are tracked
 * so that each refresh or clear recycles them before building again, and OnDestroy destroys both
 * pools.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
    public class StoreScrollList : MonoBehaviour
    {
        private const int INITIAL_POOL_SIZE = 4;

        [Header("Prefabs")]
        [SerializeField]
        private StoreCardButton cardTemplate;
        [SerializeField]
        private FreeStoreCardButton freeCardTemplate;

        /// <summary>
        /// Holds only StoreItem or TimedPackData, because the two AddItem overloads are the only
        /// way in; RefreshDisplay relies on this when it casts every non-StoreItem to
        /// TimedPackData.
        /// </summary>
        private readonly List<object> items = new List<object>();
        private readonly List<StoreCardButton> cardButtons = new List<StoreCardButton>();
        private readonly List<FreeStoreCardButton> freeCardButtons = new List<FreeStoreCardButton>();

        private Pool<StoreCardButton> cardPool;
        private Pool<FreeStoreCardButton> freeCardPool;

        public void Initialize()
        {
            cardPool = new Pool<StoreCardButton>(INITIAL_POOL_SIZE, cardTemplate.gameObject, transform, true);
            freeCardPool = new Pool<FreeStoreCardButton>(1, freeCardTemplate.gameObject, transform, true);
        }

        public void AddItem(StoreItem item)
        {
            items.Add(item);
        }

        public void AddItem(TimedPackData item)
        {
            items.Add(item);
        }

        public void ClearItems()
        {
            items.Clear();
            RecycleButtons();
        }

        public void RefreshDisplay()
        {
            RecycleButtons();
            foreach (object item in items)
            {
                if (item is StoreItem storeItem)
                {
                    StoreCardButton button = cardPool.Acquire();
                    // Moving each acquired button to the end makes the on-screen order follow
                    // items, whatever sibling slot the pooled object held before.
                    button.transform.SetAsLastSibling();
                    button.Init(storeItem);
                    cardButtons.Add(button);
                }
                else
                {
                    FreeStoreCardButton button = freeCardPool.Acquire();
                    button.transform.SetAsLastSibling();
                    button.Init((TimedPackData)item);
                    freeCardButtons.Add(button);
                }
            }
        }

        private void RecycleButtons()
        {
            cardButtons.ForEach(button => button.Recycle());
            cardButtons.Clear();
            freeCardButtons.ForEach(button => button.Recycle());
            freeCardButtons.Clear();
        }

        private void OnDestroy()
        {
            cardPool?.Destroy(true);
            freeCardPool?.Destroy(true);
        }
    }
}
