/*
 * Scales a banner and its title in from zero as part of a DOTween sequence. Initialize shrinks
 * both to zero. AddIntroToSequence then appends the banner scale-up followed by the title
 * scale-up, or sets the scale straight to one when a duration is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.CardUpgradeView
{
    public class CardUpgradeBanner : MonoBehaviour
    {
        [SerializeField] private Text titleText = null;

        [Space]
        [SerializeField] private float bannerInDuration = 0.15f;
        [SerializeField] private Ease bannerInEase = Ease.Linear;

        [SerializeField] private float textInDuration = 0.25f;
        [SerializeField] private Ease textInEase = Ease.Linear;

        public void Initialize()
        {
            transform.localScale = Vector3.zero;
            titleText.transform.localScale = Vector3.zero;
        }

        /// <summary>
        /// When the banner duration is zero or less, the title also appears instantly, whatever its
        /// own duration.
        /// </summary>
        public void AddIntroToSequence(Sequence sequence)
        {
            if(bannerInDuration > 0)
            {
                sequence
                    .Append(transform
                        .DOScale(1f, bannerInDuration)
                        .SetEase(bannerInEase));

                if (textInDuration > 0)
                {
                    sequence
                        .Append(titleText.transform
                            .DOScale(1f, textInDuration)
                            .SetEase(textInEase));
                }
                else
                {
                    titleText.transform.localScale = Vector3.one;
                }
            }
            else
            {
                transform.localScale = Vector3.one;
                titleText.transform.localScale = Vector3.one;
            }
        }
    }
}
