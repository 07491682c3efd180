/*
 * Shows a depot card followed by its vehicle cards in one row. Init takes a large button and one
 * scaled-down small button per vehicle card shown in lists, all from CardButtonPool. It staggers
 * their scale-up animations and sets the layout's minimum width to fit them. Click subscriptions
 * reach every button, while drag subscriptions reach only the large one. Both read the buttons, so
 * they must be added after Init. On deallocation every button goes back to CardButtonPool.
 */
using System;
using System.Collections.Generic;

using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.Core.Debugging;
using UnityEngine;
using UnityEngine.UI;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI {
	public class DepotCardSetContainer : MonoBehaviour, IPoolable {

        [SerializeField] private int largeCardWidth;
        [SerializeField] private int arrowWidth;
        [SerializeField] private int smallCardWidth;
        [SerializeField] private Vector3 smallCardScale;
        [SerializeField] private Transform buttonParent;
        [SerializeField] private LayoutElement layout;

        private CardButton largeCardButton;
        private List<CardButton> smallCardButtons;

        private AbstractPool owner;

        /// <summary>
        /// Subscribing or unsubscribing affects only the buttons present at that moment. Buttons
        /// created by a later Init do not inherit earlier subscribers.
        /// </summary>
        public event CardButton.CardTouchedEventHandler OnCardClicked {
            add {
                largeCardButton.onCardClicked += value;
                foreach (CardButton smallCardButton in smallCardButtons) {
                    smallCardButton.onCardClicked += value;
                }
            }
            remove {
                largeCardButton.onCardClicked -= value;
                foreach (CardButton smallCardButton in smallCardButtons) {
                    smallCardButton.onCardClicked -= value;
                }
            }
        }

        public event CardButton.CardTouchedEventHandler OnDepotCardDragged {
            add {
                largeCardButton.onCardDragged += value;
            }
            remove {
                largeCardButton.onCardDragged -= value;
            }
        }

		public void Init(DepotCardSetData depotCardSetData, CardData depotCard) {
            if (depotCardSetData != null) {
                List<CardData> vehicleCards = depotCardSetData.VehicleCards;

                largeCardButton = CardButtonPool.AcquireCard();
                largeCardButton.transform.SetParent(buttonParent);
                // Placed first so the depot card leads the row ahead of the vehicle cards.
                largeCardButton.transform.SetAsFirstSibling();

                ScaleUpOnEnable scaleUpOnEnable = largeCardButton.GetComponent<ScaleUpOnEnable>();
                scaleUpOnEnable.InitialScale = Vector3.one;
                scaleUpOnEnable.Delay = 0.2f;

                largeCardButton.InitData(depotCard);

                smallCardButtons = new List<CardButton>();
                int j = 0;
                // j counts only displayed cards, so delays stay evenly spaced even when hidden
                // cards sit in between. The first three shown get 0.3, 0.45 and 0.6 seconds.
                for (int i = 0, count = vehicleCards.Count; i < count; i++) {
                    if (vehicleCards[i].IsDisplayedInLists()) {
                        CardButton button = CardButtonPool.AcquireCard();
                        button.transform.SetParent(buttonParent);
                        button.transform.localScale = smallCardScale;

                        scaleUpOnEnable = button.GetComponent<ScaleUpOnEnable>();
                        scaleUpOnEnable.InitialScale = smallCardScale;
                        scaleUpOnEnable.Delay = 0.3f + j * 0.15f;

                        button.InitData(vehicleCards[i]);
                        smallCardButtons.Add(button);

                        j += 1;
                    }
                }

                // Spacing is read from the first HorizontalLayoutGroup in the children. For
                // example, large 200, arrow 40, small 100, spacing 10 and three small cards give
                // 200 + 40 + 110 × 3 = 570.
                float hlgSpacing = GetComponentInChildren<HorizontalLayoutGroup>().spacing;
                // Evaluated Size = arrowWidth + largeCardWidth + (smallCardWidth + spacing) * times displayed
                layout.minWidth = largeCardWidth + arrowWidth + (smallCardWidth + hlgSpacing) * (smallCardButtons.Count);
            }
        }

        public void Recycle() {
            owner.Recycle(this);
        }

        private void OnDestroy() {
			if (owner != null) {
				DebugTools.LogError("DepotCardSetContainer is part of a Pool but has been destroyed from outside; pool will be corrupted");
			}
		}

        #region POOLING
        void IPoolable.Init(AbstractPool owner) {
			this.owner = owner;
		}

		void IPoolable.Destroy() {
			owner = null;
			Destroy(gameObject);
		}

        void IPoolable.OnAllocate() { }

        /// <summary>
        /// Returns every button to the shared CardButtonPool and drops all references, so this
        /// container must be initialised again before reuse.
        /// </summary>
        void IPoolable.OnDeallocate() {
            CardButtonPool.Recycle(largeCardButton);
            largeCardButton = null;

            for (int i = 0; i < smallCardButtons.Count; i++) {
                CardButtonPool.Recycle(smallCardButtons[i]);
                smallCardButtons[i] = null;
            }

            smallCardButtons = null;
        }
        #endregion
    }
}
