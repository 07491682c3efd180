/*
 * Plays a level-up ceremony each time the view is enabled. It writes the player's current level
 * and gathers the cards unlocked at that level into pooled, hidden images. It then slides the
 * panel up from below, pops in the star, and reveals the card images one at a time. Disabling the
 * view kills the tweens, returns the images to the pool and removes the OK listener, so the next
 * enable starts fresh. The pool lives from Awake until DestroyView.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability.Conditions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components;
using UPool;
using UnityEngine;
using UnityEngine.UI;
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class LevelupView : BaseView
    {
        #region Parameters
        private const float TIME_TO_SCALE_UP = 0.75f;
        private const float TIME_BETWEEN_LIGHTS = 0.15f;
        private const float TIME_TO_SCALE_STAR = 0.5f;
        private const float TIME_TO_SCALE_UNLOCKED_CARDS = 0.3f;
        private const int POOL_SIZE = 10;

        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Text levelText;

        [SerializeField]
        private GameObject mainPanel;
        [SerializeField]
        private GameObject levelStar;
        [SerializeField]
        private Transform cardsUnlockedContainer;

        private Pool<CardUnlockedImage> cardsUnlockedImagePool;
        private List<CardUnlockedImage> activeImages = new List<CardUnlockedImage>();
        /// <summary>
        /// The panel's off-screen start point, 2400 local units below its resting place at zero.
        /// Both Reset and RaisePanel snap the panel here.
        /// </summary>
        private Vector3 startPosition = new Vector3(0, -2400, 0);
        #endregion

        #region Methods

        public void Awake()
        {
            var prefab = Resources.Load<GameObject>("UIElements/CardUnlockedImage");
            // Loads the pooled image prefab once per view instance. The pool is released in
            // DestroyView.
            cardsUnlockedImagePool = new Pool<CardUnlockedImage>(POOL_SIZE, prefab, null, false);
        }

        public override void DestroyView()
        {
            // Tears down the pool before the base class destroys the view.
            cardsUnlockedImagePool.Destroy(true);
            base.DestroyView();
        }

        private void OnEnable()
        {
            SetupAndRunAnimation();
        }

        private void OnDisable()
        {
            Reset();
            // Pairs with the AddListener in SetupAndRunAnimation. Without it, every enable would
            // add one more listener to the button.
            okButton.onClick.RemoveListener(CloseLevelupCeremony);
        }

        private void SetupAndRunAnimation()
        {
            okButton.onClick.AddListener(CloseLevelupCeremony);
            levelText.text = Player.PlayerLevel.CurrentLevelData.currentLevel.ToString();
            // activeImages must be filled before the coroutine starts, because RunAnimation loops
            // over that list to reveal the cards.
            PopulateUnlocksImages();
            StartCoroutine(RunAnimation());
        }

        private void PopulateUnlocksImages()
        {
            // A null result means nothing unlocks at this level, so no images are created.
            var contentForCondition = BaseSingleton<ContentAvailabilityManager>.Instance.GetContentForCondition<PlayerLevelReachedCondition>(Player.PlayerLevel.CurrentLevelData.currentLevel);
            if (contentForCondition != null)
            {
                foreach (var item in contentForCondition)
                {
                    if (item is CardData)
                    {
                        CardData result = item as CardData;
                        // Only CardData entries with isLive set and a LevelUid of 1 get an image.
                        // All other content for the level is skipped.
                        if (result.isLive && result.LevelUid == 1)
                        {
                            SetupCardUnlockedImage(result);
                        }
                    }
                }
            }
        }

        private void Reset()
        {
            // Kills any running tween first, so a half-finished move can't overwrite the reset
            // position on a later frame.
            mainPanel.transform.DOKill();
            mainPanel.transform.localPosition = startPosition;

            levelStar.gameObject.transform.DOKill();
            levelStar.gameObject.transform.localScale = Vector3.zero;
            
            // Each image's tweens are killed before it goes back to the pool. The list is then
            // cleared so the next enable starts with no images.
            for (int i = 0; i < activeImages.Count; i++)
            {
                activeImages[i].transform.DOKill();
                activeImages[i].Recycle();
            }
            activeImages.Clear();
        }

        private void RaisePanel()
        {
            mainPanel.transform.localPosition = startPosition;
            mainPanel.transform.DOLocalMove(Vector3.zero, TIME_TO_SCALE_UP).SetEase(Ease.OutBounce, 1f);
        }

        /// <summary>
        /// Starts the object from zero scale and bounces it up to full size over the given time.
        /// </summary>
        private void ScaleGameObjectUp(GameObject gameObjectToScale, float timeToScale)
        {
            gameObjectToScale.transform.localScale = Vector3.zero;
            gameObjectToScale.transform.DOScale(Vector3.one, timeToScale).SetEase(Ease.OutBounce, 2f);
        }

        /// <summary>
        /// Timing for three cards: the panel rises for 0.75 s. The star then starts its 0.5 s pop
        /// while the first card pops at the same moment, and each card waits 0.3 s before the next
        /// one. The last card therefore starts about 0.75 + 0.6 = 1.35 s after enable.
        /// </summary>
        private IEnumerator RunAnimation()
        {
            RaisePanel();
            yield return new WaitForSeconds(TIME_TO_SCALE_UP);
            ScaleGameObjectUp(levelStar, TIME_TO_SCALE_STAR);            
            for (int i = 0; i < activeImages.Count; i++)
            {
                activeImages[i].gameObject.SetActive(true);
                ScaleGameObjectUp(activeImages[i].gameObject, TIME_TO_SCALE_UNLOCKED_CARDS);
                yield return new WaitForSeconds(TIME_TO_SCALE_UNLOCKED_CARDS);
            }
        }

        private void CloseLevelupCeremony()
        {
            ViewManager.Instance.RemoveView(View.LevelupCeremony);
        }

        private void SetupCardUnlockedImage(CardData cardData)
        {
            CardUnlockedImage result = cardsUnlockedImagePool.Acquire();
            result.SetImage(cardData.GetGraphic());
            result.transform.SetParent(cardsUnlockedContainer);
            // Images stay hidden until RunAnimation activates them one by one.
            result.gameObject.SetActive(false);
            activeImages.Add(result);
        }

        private void OnViewOpened(System.IComparable viewID)
        {
            // The id must be a boxed int, or this cast throws. Opening any view other than the
            // ceremony closes the ceremony.
            if (((int)viewID) != View.LevelupCeremony)
            {
                CloseLevelupCeremony();
            }
        }

        #endregion
    }
}
