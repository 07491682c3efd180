/*
 * Pooled toggle with a text label, handed out by a UPool pool: the pool passes itself in through
 * IPoolable.Init, Recycle returns the button to that pool, and IPoolable.Destroy drops the pool
 * reference and destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
    public class PoolableButton : MonoBehaviour, IPoolable
    {
        [SerializeField]
        private Toggle toggle;

        [SerializeField]
        private Text label;

        private AbstractPool owner;

        public Toggle Toggle => toggle;

        public void SetText(string text)
        {
            label.text = text;
        }

        public string GetActiveText()
        {
            return label.text;
        }

        /// <summary>
        /// Requires IPoolable.Init to have run first, since owner is only set there.
        /// </summary>
        public void Recycle()
        {
            owner.Recycle(this);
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
        }

        void IPoolable.Destroy()
        {
            owner = null;
            Destroy(gameObject);
        }
        #endregion
    }
}
