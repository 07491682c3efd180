using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using UnityEngine;

namespace Copper.Module.ViewManagerSystem
{
    /// <summary>
    /// Maps each view id to the prefab of its view.
    /// </summary>
    public class ViewRegistrar : ScriptableObject
    {
        /// <summary>
        /// One registered view. Views that share a non-empty group replace each other when added.
        /// A view kept on remove all (a dialog) stays open through <see cref="ViewManager.RemoveAllViews"/>.
        /// </summary>
        [Serializable]
        public class ViewEntry
        {
            public int id;
            public BaseView prefab;
            public string group;
            public bool keepOnRemoveAll;
        }

        [SerializeField]
        private ViewEntry[] views;

        public ViewEntry[] Views => views;
    }
}
