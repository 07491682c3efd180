/*
 * Animates a carousel of store banners by driving the ScrollRect's horizontal scrollbar between
 * evenly spaced positions, where item i sits at i / (itemCount - 1). When there is more than one
 * banner, RefreshPromotionPanel appends a clone of the first banner at the end, so wrapping from
 * the last banner to the first looks continuous. SetPromotionIndex starts a lerp that Update
 * advances each frame, and Update also moves on to the next banner after an idle wait. Arrows and
 * drag ends pick targets at different speeds.
 */
using System.Collections.Generic;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule
{
    [RequireComponent(typeof(ScrollRect))]
    public class StoreCarousel : MonoBehaviour, IEndDragHandler
    {
        /// <summary>
        /// Speeds are lerp progress per second, so a move takes 1 / speed seconds: 0.2 s when
        /// snapping, about 0.33 s for the arrows, and 1 s for automatic cycling, which starts after
        /// CYCLING_TIME idle seconds.
        /// </summary>
        private const float SPEED_SNAP_TO_NEAREST = 5;
        private const float SPEED_LERP = 3;
        private const float SPEED_CYCLE = 1;
        private const float CYCLING_TIME = 5f;

        [SerializeField]
        private RectTransform promotionContent;
        [SerializeField]
        private Button prevPromotionArrow;
        [SerializeField]
        private Button nextPromotionArrow;
        [SerializeField]
        private StoreBanner storeBannerPrefab;

        private ScrollRect promotionScrollRect;
        private int itemCount;
        /// <summary>
        /// Target index of the current or last lerp; the clone at itemCount - 1 is reset to 0 by
        /// OnLerpFinished.
        /// </summary>
        private int currentPromotionIndex;
        private float currentPromotionStart;
        private float currentPromotionEnd;
        private float lerpCompletionPercentage = -1;
        private bool isInterpolating;
        private float cyclingTimeCounter;
        private float currentPromotionSpeed = SPEED_CYCLE;

        public void Initialize()
        {
            promotionScrollRect = GetComponent<ScrollRect>();
            prevPromotionArrow.onClick.AddListener(OnPreviousPromotion);
            nextPromotionArrow.onClick.AddListener(OnNextPromotion);
            RefreshPromotionPanel();
        }

        public void Update()
        {
            if (isInterpolating)
            {
                if (lerpCompletionPercentage < 1)
                {
                    UpdateLerp();
                }
                else
                {
                    OnLerpFinished();
                }
            }
            else
            {
                cyclingTimeCounter += Time.deltaTime;
                // The counter is only reset by OnLerpFinished, so the automatic step fires once
                // and the wait restarts after that lerp completes.
                if (cyclingTimeCounter > CYCLING_TIME)
                {
                    currentPromotionSpeed = SPEED_CYCLE;
                    SetPromotionIndex(currentPromotionIndex + 1);
                }
            }
        }

        public void RefreshPromotionPanel(StoreCardData cardWithFocus = null)
        {
            // DetachChildren unparents the old banners without destroying them.
            promotionContent.DetachChildren();
            itemCount = 0;
            int promotionToFocus = 0;
            StoreBanner previousBanner = null; //To have correct cycling and swiping of banners
            foreach (KeyValuePair<int, StoreBannerData> pair in Evrivik.Core.Singleton.BaseSingleton<GameDatabase>.Instance.StoreBannerDatabase)
            {
                if (pair.Value.isLive)
                {
                    StoreCardData cardData = null;
                    if (cardData != null && cardData.IsValid() && string.IsNullOrEmpty(cardData.Seasonal))
                    {
                        StoreBanner promoLabel = Instantiate(storeBannerPrefab);
                        promoLabel.transform.SetParent(promotionContent, false);
                        promoLabel.name = cardData.DisplayName;
                        promoLabel.Initialize(pair.Value);
                        if (previousBanner == null)
                        {
                            // The clone of the first banner stays unparented until the loop ends,
                            // so it lands after every real banner.
                            previousBanner = Instantiate(promoLabel);
                        }
                        if (cardWithFocus != null && cardWithFocus.uid == cardData.uid)
                        {
                            promotionToFocus = itemCount;
                        }
                        itemCount++;
                    }
                }
            }
            gameObject.SetActive(itemCount > 0);
            if (itemCount > 0)
            {
                if (itemCount > 1)
                {
                    // Example: three real banners plus the clone give itemCount 4 and positions 0,
                    // 1/3, 2/3 and 1, with the clone at 1 looking like banner 0.
                    previousBanner.transform.SetParent(promotionContent, false);
                    itemCount++;
                }
                else
                {
                    prevPromotionArrow.gameObject.SetActive(false);
                    nextPromotionArrow.gameObject.SetActive(false);
                }
                currentPromotionSpeed = SPEED_SNAP_TO_NEAREST;
                SetPromotionIndex(promotionToFocus);
            }
        }

        public void OnEndDrag(PointerEventData data)
        {
            SnapToNearest();
        }

        private void SnapToNearest()
        {
            if (itemCount == 0)
                return;

            int targetIndex = -1;
            float smallestDistance = float.MaxValue;
            for (int i = 0; i < promotionContent.childCount; i++)
            {
                // Example with itemCount 4 and the scrollbar at 0.4: the distances are 0.4, 0.067,
                // 0.267 and 0.6, so index 1 is chosen.
                float promotionPercentage = (float)i / (itemCount - 1);

                float percentageDistance = Mathf.Abs(promotionPercentage - promotionScrollRect.horizontalScrollbar.value);

                if (percentageDistance < smallestDistance)
                {
                    targetIndex = i;
                    smallestDistance = percentageDistance;
                }
            }

            if (targetIndex != -1)
            {
                currentPromotionSpeed = SPEED_SNAP_TO_NEAREST;
                SetPromotionIndex(targetIndex);
            }
        }

        public void OnPreviousPromotion()
        {
            currentPromotionSpeed = SPEED_LERP;
            SetPromotionIndex(currentPromotionIndex - 1);
        }
        public void OnNextPromotion()
        {
            currentPromotionSpeed = SPEED_LERP;
            // At the clone position the scrollbar moves from 1 to 0, which shows the identical
            // real first banner, and the lerp then heads to index 1.
            if (currentPromotionIndex >= itemCount - 1)
            {
                promotionScrollRect.horizontalScrollbar.value--;
                currentPromotionIndex = 0;
            }
            SetPromotionIndex(currentPromotionIndex + 1);
        }

        private void SetPromotionIndex(int index)
        {
            if (itemCount == 0)
                return;

            int itemsWithFirstEnd = itemCount - 1;
            if (index < 0)
            {
                // Going back from index 0 moves the scrollbar from 0 to 1, the clone that looks
                // like banner 0, and then lerps to the last real banner at itemCount - 2.
                promotionScrollRect.horizontalScrollbar.value++;
                index = itemCount - 2;
            }
            currentPromotionIndex = index;
            // The lerp starts from wherever the scrollbar is now, so a drag or a wrap jump made
            // just before becomes the starting point.
            currentPromotionStart = promotionScrollRect.horizontalScrollbar.value;
            currentPromotionEnd = (float)index / (float)(itemsWithFirstEnd);
            isInterpolating = true;
            lerpCompletionPercentage = 0;
        }

        private void UpdateLerp()
        {
            lerpCompletionPercentage += Time.deltaTime * currentPromotionSpeed;
            // Clamped to 1; the next Update sees 1 and calls OnLerpFinished, so the end position
            // is shown for one frame first.
            lerpCompletionPercentage = Mathf.Min(lerpCompletionPercentage, 1);

            promotionScrollRect.horizontalScrollbar.value =
                Mathf.Lerp(currentPromotionStart, currentPromotionEnd, lerpCompletionPercentage);
        }

        private void OnLerpFinished()
        {
            isInterpolating = false;
            cyclingTimeCounter = 0;

            // Landing on the clone swaps to the identical first banner by resetting both the index
            // and the scrollbar to 0, which keeps cycling endless.
            if (currentPromotionIndex == itemCount - 1)
            {
                currentPromotionIndex = 0;
                promotionScrollRect.horizontalScrollbar.value = 0;
            }
        }
    }
}
