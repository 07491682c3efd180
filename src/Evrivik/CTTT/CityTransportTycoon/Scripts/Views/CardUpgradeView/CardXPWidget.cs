/*
 * Shows the XP an upgrade grants and pops that label in as one step of a sequence. Initialize
 * hides the widget at zero scale and fills in the text; AddIntroToSequence then appends a scale-up
 * to 1.
 */
using DG.Tweening;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.Core.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.CardUpgradeView
{
    public class CardXPWidget : MonoBehaviour
    {
        [SerializeField] private Text XPTextField;

        private CardData cardData;

        [SerializeField] private float XpPopInDuration = 0.25f;
        [SerializeField] private Ease XpPopInEase = Ease.Linear;


		public void Initialize(CardData cardData)
		{
			transform.localScale = Vector3.zero;
            this.cardData = cardData;
            SetXpValue();
        }

        public void AddIntroToSequence(Sequence sequence)
        {
            sequence.Append(transform.DOScale(1f, XpPopInDuration).SetEase(XpPopInEase));
        }

        private void SetXpValue()
        {
            // The lookup uses the card's current rarity and level. If it finds no entry, the text
            // keeps whatever it showed before.
            UpgradeData upD = GameDatabase.Instance.GetUpgradeDataByRarityAndLevel(cardData.CardRarity, cardData.LevelUid);

            if (upD != null)
            {
                XPTextField.text = upD.XpGiven.ToString();
            }
        }

        

    }
}
