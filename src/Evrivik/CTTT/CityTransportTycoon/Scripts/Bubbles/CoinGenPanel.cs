/*
 * A pooled button bubble for depot notifications. Awake wires the button to the onClick callback
 * and hides the panel. UpdateVisibilityFlags then shows the panel only while coins are available
 * or storage is full, and picks the icon. The owning pool is stored by IPoolable.Init, Recycle
 * gives the panel back to that pool, and OnDeallocate hides it again.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;
using UnityEngine.UI;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Bubbles
{
    public class CoinGenPanel : MonoBehaviour, IPoolable
    {
        [Header("Asset References")]
        [SerializeField] Sprite coinsAvailable;
        [SerializeField] Sprite storageFull;

        [Header("Constants")]
        [SerializeField] Vector3 positionningOffset;

        [Header("Object Properties")]
        [SerializeField] Image icon;
        [SerializeField] Button button;

        public Action onClick;

        AbstractPool owner;

        #region Public methods

        public void SetPosition(Vector3 pos)
        {
            // The serialized offset shifts the bubble from the given world point, for example to
            // sit above a depot.
            this.transform.position = pos + positionningOffset;
        }

        public void UpdateVisibilityFlags(DepotNotification flags)
        {
            bool full = flags.Contains(DepotNotification.StorageFull);
            this.gameObject.SetActive(full || flags.Contains(DepotNotification.CoinsAvailable));
            // Storage full takes precedence, so with both flags set the icon is the storage-full
            // sprite.
            icon.sprite = full ? storageFull : coinsAvailable;
        }

        public void Recycle()
        {
            owner.Recycle(this);
        }

        #endregion

        #region Unity API

        void Awake()
        {
            // SafeInvoke lets a click with no onClick assigned do nothing, and the lambda reads
            // onClick at click time, so it can be assigned later.
            button.onClick.AddListener(() => onClick.SafeInvoke());
            this.gameObject.SetActive(false);
        }

        #endregion

        #region IPoolable interface methods
        void IPoolable.Init(AbstractPool owner)
        {
            this.owner = owner;
        }

        void IPoolable.Destroy()
        {
            Destroy(this.gameObject);
        }

        void IPoolable.OnAllocate()
        {
        }

        void IPoolable.OnDeallocate()
        {
            this.gameObject.SetActive(false);
        }
        #endregion
    }
}
