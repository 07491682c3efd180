using System;
using System.Collections.Generic;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Copper.Module.ViewManagerSystem
{
    /// <summary>
    /// Opens the registered views under the linked canvas, hands them their data and closes them.
    /// </summary>
    public class ViewManager
    {
        #region Fields

        private static ViewManager instance;

        private readonly Dictionary<IComparable, ViewRegistrar.ViewEntry> registry = new Dictionary<IComparable, ViewRegistrar.ViewEntry>();
        private readonly Dictionary<IComparable, BaseView> activeViews = new Dictionary<IComparable, BaseView>();
        private Transform root;
        private Action<string> logError = msg => Debug.LogError(msg);

        #endregion

        public static ViewManager Instance => instance ?? (instance = new ViewManager());

        /// <summary>
        /// Raised with the view id once a view has been closed and destroyed.
        /// </summary>
        public event Action<IComparable> onViewClosed;

        #region Setup

        public void LinkCanvas(Canvas canvas)
        {
            root = canvas.transform;
        }

        public void RegisterViews(ViewRegistrar registrar)
        {
            foreach (ViewRegistrar.ViewEntry entry in registrar.Views)
            {
                registry[entry.id] = entry;
            }
        }

        public void SetDebugMethods(Action<string> log, Action<string> warning, Action<string> error)
        {
            logError = error;
        }

        #endregion

        #region Views

        public bool IsActiveView(IComparable id)
        {
            return activeViews.ContainsKey(id);
        }

        public void AddView(IComparable id, object data = null)
        {
            if (activeViews.TryGetValue(id, out BaseView active))
            {
                active.transform.SetAsLastSibling();
                if (data != null)
                {
                    active.UpdateView(data);
                }
                return;
            }

            if (!registry.TryGetValue(id, out ViewRegistrar.ViewEntry entry) || entry.prefab == null)
            {
                logError("[ViewManager] No view registered for id " + id);
                return;
            }

            if (!string.IsNullOrEmpty(entry.group))
            {
                foreach (IComparable other in activeViews.Keys.Where(key => registry[key].group == entry.group).ToList())
                {
                    RemoveView(other, null, true);
                }
            }

            BaseView view = Object.Instantiate(entry.prefab, root);
            view.name = entry.prefab.name;
            view.Id = id;
            activeViews[id] = view;
            if (data != null)
            {
                view.UpdateView(data);
            }
            view.TransitionIn();
        }

        public void AddOrUpdateView(IComparable id, object data = null)
        {
            AddView(id, data);
        }

        public void UpdateView(IComparable id, object data)
        {
            if (activeViews.TryGetValue(id, out BaseView view))
            {
                view.UpdateView(data);
            }
        }

        /// <summary>
        /// Closes a view: it plays its out transition unless <paramref name="immediate"/>, then is destroyed.
        /// </summary>
        public void RemoveView(IComparable id, ViewTransitionComplete onRemoved = null, bool immediate = false)
        {
            if (!activeViews.TryGetValue(id, out BaseView view))
            {
                return;
            }

            activeViews.Remove(id);
            ViewTransitionComplete finish = () =>
            {
                view.DestroyView();
                if (view != null)
                {
                    Object.Destroy(view.gameObject);
                }
                onRemoved?.Invoke();
                onViewClosed?.Invoke(id);
            };

            if (immediate)
            {
                finish();
            }
            else
            {
                view.TransitionOut(finish);
            }
        }

        /// <summary>
        /// Closes every open view but those registered as kept on remove all, such as a dialog shown before a reset.
        /// </summary>
        public void RemoveAllViews()
        {
            foreach (IComparable id in activeViews.Keys.Where(key => !registry[key].keepOnRemoveAll).ToList())
            {
                RemoveView(id, null, true);
            }
        }

        internal BaseView GetView(IComparable id)
        {
            activeViews.TryGetValue(id, out BaseView view);
            return view;
        }

        #endregion
    }
}
