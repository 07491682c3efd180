/*
 * Shows one container for each displayed depot card of each recorded card set, taking containers
 * from a pool that Initialize creates under this transform. As in a plain card list, AddItem only
 * records data, and RefreshDisplay recycles then rebuilds the containers. Click and drag events
 * from containers are forwarded through this list's events. OnDestroy returns all containers and
 * destroys the pool. Initialize must run before any other call.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components
{
    public class CardSetScrollList : MonoBehaviour
    {
        /// <summary>
        /// Number of containers the pool creates up front; more are created as needed.
        /// </summary>
        private const int INITIAL_POOL_SIZE = 2;

        [Header("Prefabs")]
        [SerializeField]
        private DepotCardSetContainer containerTemplate;

        public event CardButton.CardTouchedEventHandler onAnyCardClicked;
        public event CardButton.CardTouchedEventHandler onAnySetCardDragged;

        private List<DepotCardSetData> items;
        private List<DepotCardSetContainer> containers;
        private Pool<DepotCardSetContainer> containerPool;

        public void Initialize()
        {
            items = new List<DepotCardSetData>();
            containers = new List<DepotCardSetContainer>();
            // The pool clones the container template and places the clones under this object.
            containerPool = new Pool<DepotCardSetContainer>(INITIAL_POOL_SIZE, containerTemplate.gameObject, transform, true);
        }

        public void AddItem(DepotCardSetData cardSet)
        {
            items.Add(cardSet);
        }

        public void ClearItems()
        {
            items.Clear();
            RecycleContainers();
        }

        public void RefreshDisplay()
        {
            RecycleContainers();
            // For example, two sets with three and two displayed depot cards produce five
            // containers, in set order.
            foreach (DepotCardSetData cardSet in items)
            {
                foreach (CardData depotCard in cardSet.DepotCards)
                {
                    if (!depotCard.IsDisplayedInLists())
                    {
                        // Cards hidden from lists get no container.
                        continue;
                    }

                    DepotCardSetContainer container = containerPool.Acquire();
                    // Moving each container to the end of its siblings keeps the on-screen order
                    // matching the item order, wherever the pool left that object.
                    container.transform.SetAsLastSibling();
                    container.Init(cardSet, depotCard);
                    container.OnCardClicked += OnCardClicked;
                    container.OnDepotCardDragged += OnCardDragged;
                    containers.Add(container);
                }
            }
        }

        private void RecycleContainers()
        {
            foreach (DepotCardSetContainer container in containers)
            {
                container.OnCardClicked -= OnCardClicked;
                container.OnDepotCardDragged -= OnCardDragged;
                // Returns the container to the pool; its handlers were removed just above so reuse
                // starts clean.
                container.Recycle();
            }

            containers.Clear();
        }

        private void OnCardClicked(CardWidget card)
        {
            onAnyCardClicked?.Invoke(card);
        }

        private void OnCardDragged(CardWidget card)
        {
            onAnySetCardDragged?.Invoke(card);
        }

        private void OnDestroy()
        {
            // The null check covers a list that was never initialized, and keeps the pool from
            // being destroyed twice.
            if (containerPool != null)
            {
                RecycleContainers();
                containerPool.Destroy(true);
                containerPool = null;
            }
        }
    }
}
