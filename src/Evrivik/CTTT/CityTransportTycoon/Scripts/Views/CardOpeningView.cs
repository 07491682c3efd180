/*
 * Runs a card pack opening ceremony and then shows a paged recap of the cards received. UpdateView
 * takes an AllCardPackData and gives each distinct card one pooled CardParent. It then starts a
 * coroutine that fans the cards into a deck and waits for a screen tap before each reveal, working
 * from the last list entry to the first. Skip, OK or the final tap stop that coroutine, return the
 * cards to the pool and fill a grid with pages of up to eight freshly pooled cards; Close ends the
 * view. Enabling pauses the game and hooks the buttons, and disabling resumes the game and unhooks
 * them.
 */
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.PauseSystem;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PayoffManager;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    /// <summary>
    /// The Button on this object is read in Awake as the full-screen tap target that advances each
    /// reveal.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class CardOpeningView : BaseView
    {
        //
        // Consts
        //
        private readonly Vector3 MAX_CARD_DECK_ROTATION = 15f * Vector3.forward;
        /// <summary>
        /// Layer index passed to every Animator.Play call.
        /// </summary>
        private const int BASE_ANIMATION_LAYER = 0;
        /// <summary>
        /// Duration in seconds of each deck rotation tween.
        /// </summary>
        private const float TWEEN_DURATION = 0.15f;
        /// <summary>
        /// Recap page size: for example 19 cards give three pages holding 8, 8 and 3 cards.
        /// </summary>
        private const int MAX_CARDS_PER_PAGE = 8;

        //
        // References
        //
        [SerializeField] private CardParent cardTemplate = null;
        [Header("Opening Step")]
        [SerializeField] private GameObject openingStepView = null;
        [SerializeField] private Transform cardGroup = null;
        [SerializeField] private Text packName = null;
        [SerializeField] private Text cardCount = null;
        [SerializeField] private Button closeButton = null;
        [SerializeField] private Button okButton = null;
        [SerializeField] private Button skipButton = null;
        [Header("Recap Step")]
        [SerializeField] private GameObject recapStepView = null;
        [SerializeField] private Transform cardGrid = null;
        [SerializeField] private Button leftArrowButton = null;
        [SerializeField] private Button rightArrowButton = null;

        //
        // Configurations
        //
        [SerializeField] private List<GameObject> busyObjects = null;

        //
        // Members
        //
        private bool canQuit = false;
        /// <summary>
        /// Set by OnScreenTap only while the opening step is visible, then consumed and reset by
        /// WaitForScreenTap.
        /// </summary>
        private bool screenTapped = false;
        /// <summary>
        /// Shared by every card's completion callback in PlayCardAnimation, so only one card
        /// animation can be awaited at a time.
        /// </summary>
        private bool animationCompleted = false;
        /// <summary>
        /// Set only by the skip button, so that closing after a skip does not also report
        /// completion; cleared in ResetValues.
        /// </summary>
        private bool skipPressed = false;
        private Coroutine packOpeningCoroutine = null;
        /// <summary>
        /// Maps each distinct card to the number received; the counts feed the card counters and
        /// nbUnrevealedCards.
        /// </summary>
        private Dictionary<CardData, int> cardsDictionary = null;
        /// <summary>
        /// Cards used by the opening step, keyed by card; they are returned to the pool and the map
        /// is cleared when the recap starts.
        /// </summary>
        private Dictionary<CardData, CardParent> openingSequenceCardParents = new Dictionary<CardData, CardParent>();
        /// <summary>
        /// Sum of the counts of the cards not yet revealed, shown by UpdateTotalCardCountUI.
        /// </summary>
        private int nbUnrevealedCards = 0;
        private List<CardData> cardsList = null;
        /// <summary>
        /// One fan step, equal to MAX_CARD_DECK_ROTATION divided by the number of distinct cards; 5
        /// cards give 3 degrees about z.
        /// </summary>
        private Vector3 deckRotation = Vector3.zero;
        /// <summary>
        /// Live rotation tweens, killed in SetupRecapStep so none keep running on cards after they
        /// are recycled.
        /// </summary>
        private List<Tweener> tweeners = new List<Tweener>();
        /// <summary>
        /// A single yield instruction reused by the wait loops instead of allocating one every
        /// frame.
        /// </summary>
        private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        private int totalRecapPages = 0;
        private int currentRecapPage = 0;
        private List<CardParent> recapPageCards = new List<CardParent>();
        /// <summary>
        /// Created in Awake with 10 instances; both the opening step and the recap grid draw from
        /// it.
        /// </summary>
        private Pool<CardParent> cardParentsPool = null;
        private CardPackData cardPackData = null;

        private Button screenTap = null;

        /// <summary>
        /// Audio cue first, then the data must be extracted before StartPackOpening reads
        /// cardPackData and cardsDictionary.
        /// </summary>
        public override void UpdateView(object data)
        {
            EventRelay.Dispatch(AudioEvents.PackOpeningCeremony);
            ExtractCeremonyData(data);
            StartPackOpening();
        }

        private void Awake()
        {
            screenTap = GetComponent<Button>();
            cardParentsPool = new Pool<CardParent>(10, cardTemplate.gameObject, transform, false);
        }

        private void Destroy()
        {
            cardParentsPool.Destroy(true);
        }

        private void OnEnable()
        {
            // Paired with the Resume in OnDisable, so the game stays paused exactly while the view
            // is enabled.
            PauseSystem.Pause();
            canQuit = true;
            busyObjects.ForEach(busyObject =>
            {
                busyObject.SetActive(false);
            });

            screenTap.onClick.AddListener(OnScreenTap);
            skipButton.onClick.AddListener(OnSkipPressed);
            // The skip button fires both handlers: one switches to the recap, the other records
            // the skip for analytics.
            skipButton.onClick.AddListener(DispatchUpgradeSkipped);
            okButton.onClick.AddListener(OnSkipPressed);
            closeButton.onClick.AddListener(OnCloseButtonPressed);
            leftArrowButton.onClick.AddListener(OnLeftArrowPressed);
            rightArrowButton.onClick.AddListener(OnRightArrowPressed);

            // While the inventory is still updating, Close is locked and canQuit stays false, so
            // OnSkipPressed shows the busy objects until the finished event arrives.
            if (CardInventoryManager.Instance.IsUpdatingInventory)
            {
                canQuit = false;
                closeButton.interactable = false;
                CardInventoryManager.Instance.HasFinishedUpdating += OnInventoryHasFinishedUpdating;
            }
        }

        private void OnDisable()
        {
            PauseSystem.Resume();
            // Clears only the pack data and the skip flag; everything else is rebuilt by the next
            // UpdateView.
            ResetValues();

            screenTap.onClick.RemoveListener(OnScreenTap);
            skipButton.onClick.RemoveListener(OnSkipPressed);
            skipButton.onClick.RemoveListener(DispatchUpgradeSkipped);
            okButton.onClick.RemoveListener(OnSkipPressed);
            closeButton.onClick.RemoveListener(OnCloseButtonPressed);
            leftArrowButton.onClick.RemoveListener(OnLeftArrowPressed);
            rightArrowButton.onClick.RemoveListener(OnRightArrowPressed);
        }

        /// <summary>
        /// Runs once, because it unsubscribes itself first; it then hides the busy objects, unlocks
        /// Close and gives it focus.
        /// </summary>
        private void OnInventoryHasFinishedUpdating()
        {
            CardInventoryManager.Instance.HasFinishedUpdating -= OnInventoryHasFinishedUpdating;
            busyObjects.ForEach(busyObject =>
            {
                busyObject.SetActive(false);
            });
            canQuit = true;
            closeButton.interactable = true;
            EventSystem.current.SetSelectedGameObject(closeButton.gameObject);
        }

        private void ExtractCeremonyData(object data)
        {
            // Throws InvalidCastException if the data is not an AllCardPackData.
            var allCardPackData = (AllCardPackData)data;
            cardPackData = allCardPackData.cardPackData;
            cardsDictionary = allCardPackData.cardPackDictionary;
        }

        private void StartPackOpening()
        {
            var localization = BaseSingleton<Localization>.Instance;

            packName.text = localization.GetLocalizedString(cardPackData.locId);

            InitializeCards();

            // The handle is kept so that skipping and closing can stop the ceremony.
            packOpeningCoroutine = StartCoroutine(ExecutePackOpening());
        }

        private void InitializeCards()
        {
            // The dictionary's key order sets the reveal order: the last key is revealed first.
            cardsList = new List<CardData>(cardsDictionary.Keys);
            deckRotation = MAX_CARD_DECK_ROTATION/cardsList.Count;
            // Reset before acquiring the cards, because each acquisition adds that card's count.
            nbUnrevealedCards = 0;
            InstantiateCardParent();
        }

        private void InstantiateCardParent()
        {
            foreach (var card in cardsList)
            {
                var cardParent = AcquireCardParent(card);
                cardParent.transform.SetParent(cardGroup);

                openingSequenceCardParents[card] = cardParent;
            }
        }

        /// <summary>
        /// Applied on every acquisition, including grid cards, so nbUnrevealedCards also grows
        /// whenever recap pages are filled.
        /// </summary>
        private void SetDefaultVisualsForCardParent(CardParent cardParent)
        {
            cardParent.CardBackCounterParent.SetActive(false);

            var cardCount = cardsDictionary[cardParent.CardWidget.CardData];
            nbUnrevealedCards += cardCount;
            cardParent.CardFrontCounterTextValue = cardCount;
            cardParent.CardFrontCounterParent.SetActive(false);

            cardParent.gameObject.SetActive(false);

            cardParent.CardWidget.SetNewBadgeVisibility(false);
        }

        /// <summary>
        /// With 3 cards, taps reveal indices 2, 1 and 0; skip is then hidden, Close is shown, and a
        /// fourth tap opens the recap through OnSkipPressed.
        /// </summary>
        IEnumerator ExecutePackOpening()
        {
            var nbCardsInPack = cardsList.Count;
            UpdateTotalCardCountUI();
            // The deck is fully fanned before the first tap is awaited.
            yield return StartCoroutine(AddCardsToPack());

            // Make visible, animate, wait for tap input until they've all been revealed
            for (nbCardsInPack--; nbCardsInPack >= 0; nbCardsInPack--)
            {
                yield return StartCoroutine(WaitForScreenTap());
                yield return StartCoroutine(PlayCardRevealAnimation(nbCardsInPack));
            }

            skipButton.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(true);

            yield return StartCoroutine(WaitForScreenTap());

            OnSkipPressed();
        }

        /// <summary>
        /// With the default instant value, all enter animations start without waiting. The fan loop
        /// then turns the card at index i by (Count - i) steps, one card per frame: with 5 cards,
        /// index 4 turns 3 degrees and index 0 turns 15 degrees.
        /// </summary>
        IEnumerator AddCardsToPack(bool instant = true)
        {
            // Make the cards visible and animate them into the pack
            for (var i = 0; i < cardsList.Count; i++)
            {
                var cardData = cardsList[i];
                var cardParent = openingSequenceCardParents[cardData];
                cardParent.gameObject.SetActive(true);
                cardParent.CardGlowReveal.gameObject.SetActive(true);

                if (instant)
                {
                    cardParent.Animator.Play(cardParent.CardEntersAnimation, BASE_ANIMATION_LAYER);
                }
                else
                {
                    yield return StartCoroutine(PlayCardAnimation(cardParent, cardParent.CardEntersAnimation));
                }
            }

            // One frame passes after the enter animations start, before the fanning begins.
            yield return null;

            for (var i = cardsList.Count - 1; i >= 0; i--)
            {
                var cardData = cardsList[i];
                var cardParent = openingSequenceCardParents[cardData];

                Tweener localRotationTween = null;
                localRotationTween = cardParent.CardContainer.transform
                    .DOLocalRotate((cardsList.Count - i) * deckRotation, TWEEN_DURATION, RotateMode.LocalAxisAdd)
                    .OnComplete(() => tweeners.Remove(localRotationTween))
                    .OnKill(() => localRotationTween = null);
                tweeners.Add(localRotationTween);

                yield return null;
            }
        }

        /// <summary>
        /// Each unrevealed card from 0 to currentIndex turns back one step. These tweens do not
        /// remove themselves from tweeners, so they stay in the list until SetupRecapStep clears
        /// it. The chosen card then plays its rarity clip on top of the deck, the already-revealed
        /// cards above it turn forward one step, and the counters update.
        /// </summary>
        IEnumerator PlayCardRevealAnimation(int currentIndex)
        {
            // Prepare the reveal animation
            for (var i = 0; i <= currentIndex; i++)
            {
                var cardData = cardsList[i];
                var cardParent = openingSequenceCardParents[cardData];

                Tweener localRotationTween = null;
                localRotationTween = cardParent.CardContainer.transform
                    .DOLocalRotate(-deckRotation, TWEEN_DURATION, RotateMode.LocalAxisAdd)
                    .OnKill(() => localRotationTween = null);
                tweeners.Add(localRotationTween);
            }

            var currentCardData = cardsList[currentIndex];
            var currentCardParent = openingSequenceCardParents[currentCardData];

            // Any rarity not listed below leaves the clip hash at 0.
            int animationClipToPlay = 0;

            switch (currentCardData.CardRarity)
            {
                case CardRarityEnum.Common:
                case CardRarityEnum.None:
                {
                    animationClipToPlay = currentCardParent.CardRevealCommonAnimation;
                    break;
                }
                case CardRarityEnum.Rare:
                {
                    animationClipToPlay = currentCardParent.CardRevealRareAnimation;
                    break;
                }
                case CardRarityEnum.Epic:
                case CardRarityEnum.Legendary:
                {
                    animationClipToPlay = currentCardParent.CardRevealLegendaryAnimation;
                    break;
                }
            }

            // Must run before the flip so that the flipping card is drawn above the rest of the
            // deck.
            MoveCardToTop(currentIndex);

            EventRelay.Dispatch(AudioEvents.PackOpeningCardFlip, currentCardData.CardRarity);
            yield return StartCoroutine(PlayCardAnimation(currentCardParent, animationClipToPlay));

            currentCardParent.transform.localEulerAngles = Vector3.zero;

            // Move cards down after the animation is complete
            for (var i = currentIndex + 1; i > 0 && i < cardsList.Count; i++)
            {
                var cardData = cardsList[i];
                var cardParent = openingSequenceCardParents[cardData];

                Tweener localRotationTween = null;
                localRotationTween = cardParent.CardContainer.transform
                    .DOLocalRotate(deckRotation, TWEEN_DURATION, RotateMode.LocalAxisAdd)
                    .OnComplete(() => tweeners.Remove(localRotationTween))
                    .OnKill(() => localRotationTween = null);
                tweeners.Add(localRotationTween);

                cardParent.TurnOffFX();
            }

            currentCardData = cardsList[currentIndex];
            currentCardParent = openingSequenceCardParents[currentCardData];

            // The stored front counter equals this card's dictionary count, so the total drops by
            // the number of copies just revealed.
            nbUnrevealedCards -= currentCardParent.CardFrontCounterTextValue;
            UpdateTotalCardCountUI();

            currentCardParent.ActivateRevealFX();

            currentCardParent.CardWidget.UpdateNewBadgeVisibility();
            currentCardParent.ShowCardCount(false);

            // The card revealed just before this one hides its count, so only the newest card
            // shows one.
            if (cardsList.Count > currentIndex + 1)
            {
                currentCardData = cardsList[currentIndex + 1];
                currentCardParent = openingSequenceCardParents[currentCardData];
                currentCardParent.CardFrontCounterParent.SetActive(false);
            }

            yield return null;
        }

        /// <summary>
        /// Detaching the card and reattaching it to cardGroup moves it to the last sibling
        /// position, which is drawn on top.
        /// </summary>
        private void MoveCardToTop(int currentIndex)
        {
            var currentCardData = cardsList[currentIndex];
            var currentCardParent = openingSequenceCardParents[currentCardData];
            currentCardParent.transform.parent = null;
            currentCardParent.transform.parent = cardGroup;
        }

        IEnumerator WaitForScreenTap()
        {
            // Wait one frame to avoid automatically enabling the screenTapped boolean when clicking the currency to exit the PlayerPack
            yield return null;

            while(screenTapped == false)
            {
                yield return waitForEndOfFrame;
            }

            // Reset so that each tap advances only one step.
            screenTapped = false;
        }

        /// <summary>
        /// Plays the clip and polls until the card raises CardAnimationCompleted, then unhooks the
        /// lambda. If the event never fires, the wait lasts until the coroutine is stopped.
        /// </summary>
        IEnumerator PlayCardAnimation(CardParent cardParent, int animationClipHash)
        {
            // Wait one frame to make sure the animation won't retrigger
            yield return null;

            // Action that gets triggered when the card animation is complete
			Action localLambda = () =>
			{
				animationCompleted = true;
            };

            cardParent.CardAnimationCompleted += localLambda;
            cardParent.Animator.Play(animationClipHash, BASE_ANIMATION_LAYER);

            while (animationCompleted == false)
            {
                yield return waitForEndOfFrame;
            }

            animationCompleted = false;

            cardParent.CardAnimationCompleted -= localLambda;
        }

        /// <summary>
        /// Taps are ignored once the recap step is showing.
        /// </summary>
        private void OnScreenTap()
        {
            if (openingStepView.activeSelf)
            {
                screenTapped = true;
            }
        }

        /// <summary>
        /// Shared by Skip, OK and the final tap. It stops the ceremony, shows the busy objects only
        /// if the inventory is still updating, recycles the opening cards and builds the recap.
        /// </summary>
        private void OnSkipPressed()
        {
            StopCoroutine(packOpeningCoroutine);

            busyObjects.ForEach(busyObject =>
            {
                busyObject.SetActive(!canQuit);
            });

            RecycleCardParents();
            SetupRecapStep();
        }

        private void DispatchUpgradeSkipped()
        {
            skipPressed = true;
            EventRelay.Dispatch(AnalyticEvents.CardOpeningSkipped, cardPackData);
        }

        /// <summary>
        /// Clearing the map afterwards keeps a later call from recycling the same cards twice.
        /// </summary>
        private void RecycleCardParents()
        {
            foreach (var pair in openingSequenceCardParents)
            {
                cardParentsPool.Recycle(pair.Value);
            }

            openingSequenceCardParents.Clear();
        }

        /// <summary>
        /// Completion analytics are sent only when the skip button was never used. The grid cards
        /// go back to the pool before the view closes.
        /// </summary>
        private void OnCloseButtonPressed()
        {
            if(!skipPressed)
            {
               EventRelay.Dispatch(AnalyticEvents.CardOpeningComplete, cardPackData);
            }

            StopCoroutine(packOpeningCoroutine);
            ClearGridCards();

            EventRelay.Dispatch(AudioEvents.PackOpeningCardCollect);
            
            CloseView();
        }

        /// <summary>
        /// Used by both steps: it binds the card data, resets the transform and applies the hidden
        /// default visuals.
        /// </summary>
        private CardParent AcquireCardParent(CardData cardData)
        {
            CardParent cardParent = cardParentsPool.Acquire();
            cardParent.CardWidget.InitData(cardData);
            cardParent.transform.Reset();

            SetDefaultVisualsForCardParent(cardParent);

            return cardParent;
        }

        /// <summary>
        /// The left arrow is shown only when a previous page exists, and UpdatePage also clamps the
        /// page index.
        /// </summary>
        private void OnLeftArrowPressed()
        {
            currentRecapPage--;
            UpdateArrows();
            UpdatePage();
        }

        private void OnRightArrowPressed()
        {
            currentRecapPage++;
            UpdateArrows();
            UpdatePage();
        }

        /// <summary>
        /// Any remaining tweens are killed before the cards are laid out in the grid.
        /// </summary>
        private void SetupRecapStep()
        {
            openingStepView.SetActive(false);
            recapStepView.SetActive(true);

            for (int i = 0; i < tweeners.Count; i++)
            {
                if (tweeners[i] != null)
                {
                    tweeners[i].Kill();
                }
            }
            tweeners.Clear();

            // Multiplying by 1f forces float division: 9 cards give ceil(1.125), which is 2 pages.
            totalRecapPages = Mathf.CeilToInt(1f * cardsList.Count / MAX_CARDS_PER_PAGE);
            currentRecapPage = 0;
            UpdateArrows();
            FillGridWithCards();
        }

        private void UpdateTotalCardCountUI()
        {
            var localization = BaseSingleton<Localization>.Instance;
            cardCount.text = localization.GetLocalizedString("card_pack_opening__total_card_count", nbUnrevealedCards);
        }

        private void UpdateArrows()
        {
            leftArrowButton.gameObject.SetActive(currentRecapPage > 0);
            // With a single page, both arrows are hidden.
            rightArrowButton.gameObject.SetActive(currentRecapPage < totalRecapPages - 1);
        }

        private void UpdatePage()
        {
            currentRecapPage = Mathf.Clamp(currentRecapPage, 0, totalRecapPages - 1);
            ClearGridCards();
            FillGridWithCards();
        }

        private void ClearGridCards()
        {
            foreach (var cardParent in recapPageCards)
            {
                ReleaseFromGridView(cardParent);
            }

            recapPageCards.Clear();
        }

        private void FillGridWithCards()
        {
            // Full pages hold 8 cards and the last page holds the remainder: with 19 cards, page 2
            // starts at offset 16 with a row size of 3.
            var offsetTotalCardCount = currentRecapPage * MAX_CARDS_PER_PAGE;
            var rowSize = currentRecapPage < totalRecapPages - 1 ? MAX_CARDS_PER_PAGE : cardsList.Count - offsetTotalCardCount;
            for (var i = 0; i < rowSize; i++)
            {
                var cardData = cardsList[offsetTotalCardCount + i];
                var cardParent = AcquireCardParent(cardData);
                SetupForGridView(cardParent);
                recapPageCards.Add(cardParent);
            }
        }

        /// <summary>
        /// The pivot is centred and the Animator disabled so the card sits still in the grid
        /// layout, with its count visible.
        /// </summary>
        private void SetupForGridView(CardParent cardParent)
        {
            var rectTransform = cardParent.CardContainer.transform as RectTransform;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            cardParent.ActivateMaskCompatibility();
            cardParent.Animator.enabled = false;
            cardParent.gameObject.SetActive(true);
            cardParent.transform.SetParent(cardGrid);
            cardParent.CardContainer.transform.Reset();
            cardParent.transform.Reset();
            cardParent.ShowCardCount(true);
        }

        /// <summary>
        /// Restores the bottom-centre pivot that the opening step uses before the card returns to
        /// the pool.
        /// </summary>
        private void ReleaseFromGridView(CardParent cardParent)
        {
            var rectTransform = cardParent.CardContainer.transform as RectTransform;
            rectTransform.pivot = new Vector2(0.5f, 0);
            cardParent.DeactivateMaskCompatibility();
            cardParentsPool.Recycle(cardParent);
        }

        private void ResetValues()
        {
            cardPackData = null;
            skipPressed = false;
        }
    }
}
