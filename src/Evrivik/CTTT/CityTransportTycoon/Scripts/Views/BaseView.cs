using System;
using Copper.Module.ViewManagerSystem;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    /// <summary>
    /// A screen opened and closed by the <see cref="ViewManager"/> under its id.
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        public event Action OnTransitionIn;
        public event Action OnTransitionOut;

        /// <summary>
        /// The id the view was opened with.
        /// </summary>
        public IComparable Id { get; internal set; }

        /// <summary>
        /// Hands the view its data; called when it is added or updated with data.
        /// </summary>
        public virtual void UpdateView(object data)
        {
        }

        /// <summary>
        /// Asks the view manager to close this view.
        /// </summary>
        public void CloseView()
        {
            if (Id != null && ViewManager.Instance.GetView(Id) == this)
            {
                ViewManager.Instance.RemoveView(Id);
            }
        }

        /// <summary>
        /// Called right before the view's object is destroyed.
        /// </summary>
        public virtual void DestroyView()
        {
        }

        public virtual void TransitionIn()
        {
            OnTransitionIn?.Invoke();
        }

        public virtual void TransitionOut(ViewTransitionComplete onOutComplete)
        {
            OnTransitionOut?.Invoke();
            onOutComplete?.Invoke();
        }
    }
}
