/*
 * Store tab bar: Awake wires each of the six serialized buttons to SelectTab with its TabId, and
 * SelectTab raises the one callback field that matches the tab. Calling SelectTab from code raises
 * the same callback as pressing the button, so listeners cannot tell the two apart. The handler
 * keeps no record of which tab is selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
    public class StoreTabsHandler : MonoBehaviour
    {
        public enum TabId
        {
            video,
            promo,
            bundle,
            coin,
            credit,
            card
        }

        [SerializeField]
        private Button videoButton;
        [SerializeField]
        private Button promoButton;
        [SerializeField]
        private Button bundleButton;
        [SerializeField]
        private Button coinButton;
        [SerializeField]
        private Button creditButton;
        [SerializeField]
        private Button cardButton;

        /// <summary>
        /// These are public fields, not events, so any holder can set them with =, which replaces
        /// whatever handler was assigned before.
        /// </summary>
        public Action onVideoPressed;
        public Action onPromoPressed;
        public Action onBundlePressed;
        public Action onCoinPressed;
        public Action onCreditPressed;
        public Action onCardPressed;

        private void Awake()
        {
            videoButton.onClick.AddListener(() => SelectTab(TabId.video));
            promoButton.onClick.AddListener(() => SelectTab(TabId.promo));
            bundleButton.onClick.AddListener(() => SelectTab(TabId.bundle));
            coinButton.onClick.AddListener(() => SelectTab(TabId.coin));
            creditButton.onClick.AddListener(() => SelectTab(TabId.credit));
            cardButton.onClick.AddListener(() => SelectTab(TabId.card));
        }

        public void SelectTab(TabId tab)
        {
            // A TabId with no case, such as an integer cast outside the six values, raises
            // nothing.
            switch (tab)
            {
                case TabId.video:
                    onVideoPressed.SafeInvoke();
                    break;
                case TabId.promo:
                    onPromoPressed.SafeInvoke();
                    break;
                case TabId.bundle:
                    onBundlePressed.SafeInvoke();
                    break;
                case TabId.coin:
                    onCoinPressed.SafeInvoke();
                    break;
                case TabId.credit:
                    onCreditPressed.SafeInvoke();
                    break;
                case TabId.card:
                    onCardPressed.SafeInvoke();
                    break;
            }
        }
    }
}
