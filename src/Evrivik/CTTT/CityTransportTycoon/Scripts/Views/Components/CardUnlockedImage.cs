/*
 * A pooled Image holder. The pool calls Init to hand over its owner, and Recycle gives the object
 * back to that owner, so Recycle is only valid after the pool has initialized it. Destruction goes
 * through the IPoolable Destroy method.
 */
using UnityEngine;
using UnityEngine.UI;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components
{
    [RequireComponent(typeof(Image))]
    public class CardUnlockedImage : MonoBehaviour, IPoolable
    {
        private AbstractPool owner;

        public void SetImage(Sprite sprite)
        {
            GetComponent<Image>().sprite = sprite;
        }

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

        /// <summary>
        /// Called when the pool itself is destroyed; this removes the whole GameObject.
        /// </summary>
        void IPoolable.Destroy()
        {
            Destroy(gameObject);
        }
        #endregion
    }
}
