/*
 * A ScriptableObject asset holding a serialized list of view entries. ViewManager.RegisterViews
 * reads Views and keys each prefab by its int id.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using UnityEngine;

namespace Copper.Module.ViewManagerSystem
{
    public class ViewRegistrar : ScriptableObject
    {
        [Serializable]
        public class ViewEntry
        {
            public int id;
            public BaseView prefab;
            public string group;
            /// <summary>
            /// Set to keep this view open through ViewManager.RemoveAllViews.
            /// </summary>
            public bool keepOnRemoveAll;
        }

        [SerializeField]
        private ViewEntry[] views;

        public ViewEntry[] Views => views;
    }
}
