using System;
using System.Collections;
using DG.Tweening;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    /// <summary>
    /// This class is a compound construct representing one skewed card that can be shuffled from the middle of the deck to the top perspective position
    /// and then flipped for the reveal to play.  The expectation for this class is that once the reveal has completed, then the card will
    /// be completely destroyed or returned to an object pool.
    /// </summary>
    public class CardParent : MonoBehaviour, UPool.IPoolable
    {
        [Header("Card")]
        [SerializeField]
        private GameObject cardContainer; //The Owner of the cards visual presence.  Contains the card backside and the card widget automatically instantiated into this component
        [SerializeField]
        private CardWidget cardWidget; //Visualizes the card data to whatever level its information has been parametrized to
        [SerializeField]
        private Transform cardBackSide;
        [SerializeField]
        private Transform cardBackCounter;

        [Header("FX")]
        [SerializeField]
        private Transform circlingParticlesParent;
        [SerializeField]
        private ParticleSystem circlingParticles; //particle system that makes the card trails after dealt and before is reveal played
        [SerializeField]
        private ParticleSystem edgeParticlesFlyOut; //particle system that fires explosively out the edges the card when the revealed animation plays
        [SerializeField]
        private ParticleSystem edgeParticleFlyOutRare;
        [SerializeField]
        private ParticleSystem edgeParticleFlyOutLegendary;
        [SerializeField]
        private ParticleSystem godRays;
        [SerializeField]
        private Transform trail;
        [SerializeField]
        private Image cardGlowReveal; //image which glows and fades out over card

        [Header("Unrevealed Card Counter")]
        [SerializeField]
        private GameObject cardBackCounterParent; //Since the entire scene is tilted, this parent object establishes a new coordinate space so that whatever UI text is in it (i.e. the card count), isn't coming across as slanted
        [SerializeField]
        private Text cardBackCounterTextField; //The text it'll show/hide while we're playing animations for the game

        [Header("Revealed Card Counter")]
        [SerializeField]
        private Image cardFrontCounterImage; //Need because we can't have more than three Image masks applied to a component at a single time
        [SerializeField]
        private Text cardFrontCounterTextField; //The text it'll show/hide while we're playing animations for the game

        [Header("Revealed Coins Reward")]
        [SerializeField]
        [Tooltip("The object that will be used to display earned coins when max card level is reached.")]
        private GameObject cardFrontCounterCoinsAwardParent;
        [Tooltip("The text that will be used to display earned coins when max card level is reached.")]
        [SerializeField]
        private Text cardFrontCounterCoinsAwardTextField;

        [Header("Animations")]
        [SerializeField]
        private Animator animator;
        [Space]
        [SerializeField]
        private AnimationClip cardIdle;
        [Space]
        [SerializeField]
        private AnimationClip cardEnters;
        [Space]
        [SerializeField]
        private AnimationClip cardRevealCommon;
        [SerializeField]
        private AnimationClip cardRevealRare;
        [SerializeField]
        private AnimationClip cardRevealLegendary;
        [Space]
        [SerializeField]
        private AnimationClip cardLeaves;

        [Header("Grid Mode Activation Targets")]
        [SerializeField]
        private Graphic[] GraphicsThatNeedToRenderInGridMode;
        /// <summary>
        /// Holds the originals saved by ActivateMaskCompatibility until DeactivateMaskCompatibility
        /// puts them back; it is null outside that window.
        /// </summary>
        private Material[] materialsNeededToDisplayProperlyInCeremonyMode;

        //Comparing these hashes is way more performant than comparing strings
        private int cardIdleHash;
        private int cardEntersHash;
        private int cardRevealCommonHash;
        private int cardRevealRareHash;
        private int cardRevealLegendaryHash;
        private int cardLeavesHash;
        /// <summary>
        /// Backing field for CardFrontCounterTextValue; the text field is only kept in sync when
        /// the value is set through the property.
        /// </summary>
        private int cardFrontCounterTextValue;
        /// <summary>
        /// Handle for the glow fade, kept so StopRevealFX can cancel it part way; null when no fade
        /// was started or after it is stopped.
        /// </summary>
        private Coroutine playRevealFXCoroutine;

        //If someone wants to do something once we've finish animating the card... Subscribe to this.
        /// <summary>
        /// Subscribe an action to this and then call OnCardAnimationCompletedTrigger() to fire whatever you need to when the card as finished animating.
        /// </summary>
        public Action CardAnimationCompleted;

        private UPool.AbstractPool owner;

        public GameObject CardContainer { get { return this.cardContainer; } }

        public CardWidget CardWidget { get { return this.cardWidget; } }

        public Transform CardBackSide { get { return this.cardBackSide; } }

        public Transform CardBackCounter { get { return this.cardBackCounter; } }

        public Transform CirclingParticlesParent { get { return circlingParticlesParent; } }

        public ParticleSystem CirclingParticles { get { return circlingParticles; } }

        public ParticleSystem EdgeParticlesFlyOut { get { return edgeParticlesFlyOut; } }
        public ParticleSystem EdgeParticlesFlyOutRare { get { return edgeParticleFlyOutRare; } }
        public ParticleSystem EdgeParticlesFlyOutLegendary { get { return edgeParticleFlyOutLegendary; } }
        public ParticleSystem GodRays { get { return godRays; } }

        public Transform Trail { get { return trail; } }

        public Image CardGlowReveal { get { return this.cardGlowReveal; } }

        public GameObject CardBackCounterParent { get { return this.cardBackCounterParent; } }

        public Text CardBackCounterTextField { get { return this.cardBackCounterTextField; } }

        public GameObject CardFrontCounterParent { get { return cardFrontCounterImage.gameObject; } }

        public int CardFrontCounterTextValue
        {
            get { return this.cardFrontCounterTextValue; }
            // Every assignment rewrites the label, even if the value is unchanged.
            set { this.cardFrontCounterTextValue = value; this.cardFrontCounterTextField.text = value.ToString(); }
        }

        public GameObject CardFrontCounterCoinsAwardParent
        {
            get { return this.cardFrontCounterCoinsAwardParent; }
        }

        public Text CardFrontCounterCoinsAwardTextField
        {
            get { return this.cardFrontCounterCoinsAwardTextField; }
        }

        public void OnCardAnimationCompletedTrigger()
        {
            CardAnimationCompleted.SafeInvoke();
        }

        public Animator Animator { get { return animator; } }

        public int CardIdleAnimation { get { return cardIdleHash; } }

        public int CardEntersAnimation { get { return cardEntersHash; } }

        public int CardRevealCommonAnimation { get { return cardRevealCommonHash; } }

        public int CardRevealRareAnimation { get { return cardRevealRareHash; } }

        public int CardRevealLegendaryAnimation { get { return cardRevealLegendaryHash; } }

        public int CardLeavesAnimation { get { return cardLeavesHash; } }

        private void Awake()
        {
            //All of the clips we're going to use are property'd at the top of the prefab.  Hashing them, makes comparing values waaaay more performant
            ConvertClipsToHash();
        }

        private void OnEnable()
        {
            // A pooled card is re-enabled on reuse, so reset here keeps particles and glow from a
            // previous reveal from showing on the new card.
            TurnOffFX();
        }

        /// <summary>
        /// Hashes come from the clip names, so the Animator states must be named exactly like their
        /// clips; a rename on one side only breaks playback by hash. An unassigned clip throws here
        /// in Awake.
        /// </summary>
        private void ConvertClipsToHash()
        {
            //Providing us reference Ids to animation states...  So that if they get moved around, we still all good
            this.cardIdleHash = Animator.StringToHash(this.cardIdle.name);
            this.cardEntersHash = Animator.StringToHash(this.cardEnters.name);
            this.cardRevealCommonHash = Animator.StringToHash(this.cardRevealCommon.name);
            this.cardRevealRareHash = Animator.StringToHash(this.cardRevealRare.name);
            this.cardRevealLegendaryHash = Animator.StringToHash(this.cardRevealLegendary.name);
            this.cardLeavesHash = Animator.StringToHash(this.cardLeaves.name);
        }

        public void TurnOffFX()
        {
            // Stopped first so the fade can't keep writing the glow material after the glow is
            // hidden below.
            StopRevealFX();
            this.circlingParticlesParent.gameObject.SetActive(false);
            this.circlingParticles.Stop();
            this.edgeParticlesFlyOut.Stop();
            this.edgeParticleFlyOutRare.Stop();
            this.edgeParticleFlyOutLegendary.Stop();
            this.godRays.Stop();
            // Stop only halts emission and lets live particles finish; Clear removes the god rays
            // at once, while the edge bursts play out.
            this.godRays.Clear();
            this.cardGlowReveal.gameObject.SetActive(false);
        }

        public void ActivateRevealFX()
        {
            // A second call replaces the stored handle, so StopRevealFX can only cancel the most
            // recent fade.
            this.playRevealFXCoroutine = StartCoroutine(PlayGlowRendererFadesOut());
        }

        public void ShowCardCount(bool immediate = false)
        {
            //For UI purposes, and because we're not a real card (i.e. there isn't any DATA for us, just a visualization), is to simply
            //Spawn the card count into existence
            if (immediate)
            {
                // This path doesn't reset scale, so the counter shows at whatever scale it was
                // left.
                CardFrontCounterParent.SetActive(true);
            }
            else
            {
                // Scale is zeroed before activation so the counter never flashes at full size for
                // a frame; OutBack overshoots past 1 and settles within 0.3s.
                CardFrontCounterParent.transform.localScale = Vector3.zero;
                CardFrontCounterParent.SetActive(true);
                CardFrontCounterParent.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            }
        }

        public void ActivateMaskCompatibility()
        {
            // Calls must pair with DeactivateMaskCompatibility; a second call would save the
            // already-cleared materials and lose the originals.
            this.materialsNeededToDisplayProperlyInCeremonyMode = new Material[GraphicsThatNeedToRenderInGridMode.Length];
            for (int i = 0; i < GraphicsThatNeedToRenderInGridMode.Length; ++i)
            {
                this.materialsNeededToDisplayProperlyInCeremonyMode[i] = GraphicsThatNeedToRenderInGridMode[i].material;
                // A null material makes the Graphic fall back to its default material.
                GraphicsThatNeedToRenderInGridMode[i].material = null;
            }
        }

        public void DeactivateMaskCompatibility()
        {
            for (int i = 0; i < GraphicsThatNeedToRenderInGridMode.Length; ++i)
            {
                // Relies on the array built by ActivateMaskCompatibility; calling this first
                // throws on the null array.
                GraphicsThatNeedToRenderInGridMode[i].material = this.materialsNeededToDisplayProperlyInCeremonyMode[i];
            }
            this.materialsNeededToDisplayProperlyInCeremonyMode = null;
        }

        private void StopRevealFX()
        {
            if (playRevealFXCoroutine != null)
            {
                StopCoroutine(playRevealFXCoroutine);
                playRevealFXCoroutine = null;
            }
        }

        private void PlayCardRarityParticleFX()
        {
            // Needs CardWidget.CardData to be set. None plays like Common and Epic like Legendary;
            // god rays play for every rarity.
            switch (this.cardWidget.CardData.CardRarity)
            {
                case CardRarityEnum.None:
                case CardRarityEnum.Common:
                    this.edgeParticlesFlyOut.Play();
                    break;
                case CardRarityEnum.Rare:
                    EdgeParticlesFlyOutRare.Play();
                    break;
                case CardRarityEnum.Epic:
                case CardRarityEnum.Legendary:
                    EdgeParticlesFlyOutLegendary.Play();
                    break;
            }
            this.godRays.Play();
        }

        /// <summary>
        /// This function should only be called once...  Sometime after the card is dealt, but before the overlay plays, and the revealed is accomplished.
        /// </summary>
        /// <returns></returns>
        private IEnumerator PlayGlowRendererFadesOut()
        {
            float currentTime = 0f;
            Color transparent = new Color(1, 1, 1, 0);
            Color visible = new Color(1, 1, 1, 1);

            var waitForEndOfFrame = new WaitForEndOfFrame();

            PlayCardRarityParticleFX();

            this.cardGlowReveal.gameObject.SetActive(true);
            Material cardGlowMaterial = this.cardGlowReveal.material;
            cardGlowMaterial.SetColor("_TintColor", transparent);
            // Alpha falls linearly from 1 to 0 over 0.3s, e.g. 0.15s in gives alpha 0.5. Time is
            // added after the write, so the last value is not fully 0; hiding the object ends the
            // fade.
            while (currentTime < 0.3f)
            {
                cardGlowMaterial.SetColor("_TintColor", Color.Lerp(visible, transparent, currentTime / 0.3f));
                currentTime += Time.deltaTime;
                yield return waitForEndOfFrame;
            }
            this.cardGlowReveal.gameObject.SetActive(false);
        }

        void UPool.IPoolable.Init(UPool.AbstractPool owner)
        {
            this.owner = owner;
            // Pooled cards start inactive until they are handed out.
            gameObject.SetActive(false);
        }

        void UPool.IPoolable.OnAllocate()
        {
        }

        void UPool.IPoolable.OnDeallocate()
        {
            // Reset while still active, before the object is disabled.
            TurnOffFX();
            gameObject.SetActive(false);
        }

        void UPool.IPoolable.Destroy()
        {
            // Destroys the whole card GameObject, not just this component.
            Destroy(gameObject);
        }
    }
}
