/*
 * Opens and closes UI views made from prefabs. One lazily created instance keeps a registry of
 * entries filled by RegisterViews and a map of the views now open. LinkCanvas has to set the
 * parent transform before views are created. AddView either brings an open view to the front or
 * instantiates the registered prefab, first closing open views that share its group. RemoveView
 * takes the id out of the open map at once, then destroys the view after its out-transition or
 * immediately, and raises onViewClosed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Copper.Module.ViewManagerSystem
{
    public class ViewManager
    {
        private static ViewManager instance;

        /// <summary>
        /// Registered ids are boxed ints from ViewEntry.id, and keys match by Equals, so a lookup
        /// succeeds only with a value equal to that boxed int.
        /// </summary>
        private readonly Dictionary<IComparable, ViewRegistrar.ViewEntry> registry = new Dictionary<IComparable, ViewRegistrar.ViewEntry>();
        private readonly Dictionary<IComparable, BaseView> activeViews = new Dictionary<IComparable, BaseView>();
        private Transform root;
        private Action<string> logError = msg => Debug.LogError(msg);

        public static ViewManager Instance => instance ?? (instance = new ViewManager());

        public event Action<IComparable> onViewClosed;

        public void LinkCanvas(Canvas canvas)
        {
            root = canvas.transform;
        }

        public void RegisterViews(ViewRegistrar registrar)
        {
            foreach (ViewRegistrar.ViewEntry entry in registrar.Views)
            {
                // A later entry with the same id replaces the earlier one.
                registry[entry.id] = entry;
            }
        }

        public void SetDebugMethods(Action<string> log, Action<string> warning, Action<string> error)
        {
            // Only the error callback is kept, and it replaces the default Debug.LogError output.
            logError = error;
        }

        public bool IsActiveView(IComparable id)
        {
            return activeViews.ContainsKey(id);
        }

        public void AddView(IComparable id, object data = null)
        {
            if (activeViews.TryGetValue(id, out BaseView active))
            {
                // For a view that is already open, a second AddView only moves it to the front and
                // passes new data, with no new transition in.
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
                // ToList copies the keys first, because RemoveView changes activeViews while the
                // loop runs. Only open views in a non-empty group that matches are closed, and
                // they close immediately.
                foreach (IComparable other in activeViews.Keys.Where(key => registry[key].group == entry.group).ToList())
                {
                    RemoveView(other, null, true);
                }
            }

            BaseView view = Object.Instantiate(entry.prefab, root);
            // Setting the name to the prefab's drops Unity's "(Clone)" suffix, so an open view
            // keeps its prefab's name.
            view.name = entry.prefab.name;
            view.Id = id;
            // The view goes into the map before UpdateView and TransitionIn, so IsActiveView is
            // already true while it sets up.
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

        public void RemoveView(IComparable id, ViewTransitionComplete onRemoved = null, bool immediate = false)
        {
            if (!activeViews.TryGetValue(id, out BaseView view))
            {
                return;
            }

            // Removing the id before the transition makes IsActiveView false at once and turns a
            // second RemoveView into a no-op. An AddView with the same id during the
            // out-transition creates a new instance.
            activeViews.Remove(id);
            ViewTransitionComplete finish = () =>
            {
                view.DestroyView();
                // Unity's null check is false once the object is destroyed, which skips Destroy if
                // DestroyView already destroyed it.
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

        public void RemoveAllViews()
        {
            // Entries flagged keepOnRemoveAll stay open. All the other views close immediately
            // with no out-transition.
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
    }
}
