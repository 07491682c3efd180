/*
 * Hides the assigned root object as soon as the profiler tools view wakes.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class ProfilerToolsView : BaseView
    {
        [SerializeField]
        private GameObject root = null;
        private void Awake()
        {
            this.root.SetActive(false);
        }
    }
}
