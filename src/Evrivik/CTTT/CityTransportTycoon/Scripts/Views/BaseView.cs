/*
 * Base for views opened through ViewManager, which assigns Id. Transitions raise their events, and
 * TransitionOut calls its completion callback at once, so subclasses that animate must override it
 * to delay the callback.
 */
using System;
using Copper.Module.ViewManagerSystem;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class BaseView : MonoBehaviour
    {
        public event Action OnTransitionIn;
        public event Action OnTransitionOut;

        public IComparable Id { get; internal set; }

        public virtual void UpdateView(object data)
        {
        }

        public void CloseView()
        {
            // Removes the view only if the manager still maps this Id to this exact instance. A
            // view whose Id was never set, or whose Id now belongs to another view, is left alone.
            if (Id != null && ViewManager.Instance.GetView(Id) == this)
            {
                ViewManager.Instance.RemoveView(Id);
            }
        }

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
