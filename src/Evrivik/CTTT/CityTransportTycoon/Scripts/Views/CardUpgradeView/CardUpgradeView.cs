/*
 * Runs the screen shown when a card is upgraded. UpdateView takes the current CardData, shows the
 * next-level card in the card widget and initialises the banner, stat list and XP widget. It then
 * plays the ceremony audio event and chains all their intros into one DOTween sequence. The action
 * button first skips the running sequence, and on a later press closes the view and hands the
 * upgraded card to the Animation view.
 */
using DG.Tweening;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.CardUpgradeView
{
	public class CardUpgradeView : BaseView
	{
		[SerializeField] private CardUpgradeBanner cardUpgradeBanner;
		[SerializeField] private CardWidget card;
		[SerializeField] private CardWidgetUpgradeAnimator cardUpgradeWidget;
		[SerializeField] private CardUpgradeStatList cardUpgradeStatList;
        [SerializeField] private CardXPWidget cardXPWidget;

		[SerializeField] private Button actionButton;
		[SerializeField] private Text actionButtonText;

		private CardData cardData;

		[Space]
		[SerializeField] private float sequenceDelay = 0.2f;

		private Sequence upgradeSequence;
        [SerializeField] private float playbackSpeed = 1f;

		private void OnEnable()
		{
			actionButton.onClick.AddListener(OnActionClicked);
		}

		private void OnDisable()
		{
			actionButton.onClick.RemoveListener(OnActionClicked);
		}

		public override void UpdateView(object data)
		{
			// Data must be a CardData. Any other type becomes null here and fails in the calls
			// below.
			cardData = data as CardData;
            card.InitData(GameDatabase.Instance.GetCardOfNextLevel(cardData));

			cardUpgradeBanner.Initialize();
            cardUpgradeStatList.Initialize(cardData);
            cardXPWidget.Initialize(cardData);

            Core.Events.EventRelay.Dispatch<AudioEvents>(AudioEvents.CardUpgradeCeremony, null);

			CreateUpgradeSequence();
        }

		private void CreateUpgradeSequence()
		{
			upgradeSequence = DOTween.Sequence();
			// Nulling the field on kill makes OnActionClicked treat a killed sequence as finished,
			// and DOTween auto-kills sequences on completion by default.
			upgradeSequence.OnKill(() => upgradeSequence = null);
			upgradeSequence.OnComplete(OnSequenceComplete);
			upgradeSequence.AppendInterval(sequenceDelay);

			// The intros play in this order: banner, card pop-in, stat rows, XP. Each Append
			// starts after what came before it.
			cardUpgradeBanner.AddIntroToSequence(upgradeSequence);
			cardUpgradeWidget.AddIntroToSequence(upgradeSequence);
			cardUpgradeStatList.AddIntroToSequence(upgradeSequence);
            cardXPWidget.AddIntroToSequence(upgradeSequence);

            // timeScale stretches the whole sequence; for example, a value of 2 halves every
            // duration.
            upgradeSequence.timeScale = playbackSpeed;
        }

		private void OnSequenceComplete()
		{
			// This runs on natural completion and on a forced Complete alike, so the button reads
			// OK once the intro is over.
			actionButtonText.text = Localization.Instance.GetLocalizedString("generic__ok");
		}

		private void OnActionClicked()
		{
			// The first press while the intro plays jumps it to the end; only a later press closes
			// the view.
			if (upgradeSequence != null && !upgradeSequence.IsComplete())
			{
				upgradeSequence.Complete();
			}
			else
			{
				CloseView();
                // card.cardData is the next-level card that UpdateView gave the widget.
                Copper.Module.ViewManagerSystem.ViewManager.Instance.UpdateView((int)Copper.Module.ViewManagerSystem.ViewIDs.Animation, card.cardData);
            }
		}
	}
}
