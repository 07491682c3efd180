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
        /// </summary>
        [Serializable]
        public class ViewEntry
        {
            public int id;
            public BaseView prefab;
            public string group;
        }

        [SerializeField]
        private ViewEntry[] views;

        public ViewEntry[] Views => views;
    }
}
