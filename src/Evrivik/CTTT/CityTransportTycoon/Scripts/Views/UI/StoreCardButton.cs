/*
 * Pooled store card: Init shows a StoreItem's sprite, name and price, and a press checks the
 * player's wallet in the item's currency before asking the Store singleton to buy it. When the
 * player cannot afford the item, the wallet's not-enough message is shown and nothing is bought.
 * The pool supplies its owner through IPoolable.Init, Recycle hands the card back, and
 * OnDeallocate clears the item, so a recycled card ignores presses until Init runs again.
 */
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule;
using UnityEngine;
using UnityEngine.UI;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
    [RequireComponent(typeof(Button))]
    public class StoreCardButton : MonoBehaviour, IPoolable
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text price;

        private StoreItem storeItem;
        private AbstractPool owner;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public void Init(StoreItem item)
        {
            storeItem = item;
            iconImage.sprite = item.GetGraphic();
            title.text = item.DisplayName;
            price.text = item.Price.ToString();
        }

        public void Recycle()
        {
            owner.Recycle(this);
        }

        /// <summary>
        /// A PriceType that is neither Coin nor Credit passes both checks and goes straight to
        /// purchase.
        /// </summary>
        private void OnClick()
        {
            if (storeItem == null)
            {
                return;
            }

            if (storeItem.PriceType == CurrencyTypeEnum.Coin && !Player.Wallet.CheckCoinSolvency((int)storeItem.Price))
            {
                Player.Wallet.ShowNotEnoughCoins();
            }
            else if (storeItem.PriceType == CurrencyTypeEnum.Credit && !Player.Wallet.CheckCreditSolvency((int)storeItem.Price))
            {
                Player.Wallet.ShowNotEnoughCredits();
            }
            else
            {
                BaseSingleton<Store>.Instance.PurchaseItem(storeItem);
            }
        }

        #region Poolable Interface
        void IPoolable.Init(AbstractPool owner)
        {
            this.owner = owner;
        }

        void IPoolable.OnAllocate()
        {
        }

        void IPoolable.OnDeallocate()
        {
            storeItem = null;
        }

        void IPoolable.Destroy()
        {
            owner = null;
            Destroy(gameObject);
        }
        #endregion
    }
}
