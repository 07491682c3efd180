/*
 * Boots a single view for testing. Awake connects the ViewManager to the scene canvas, registers
 * the views and sets its debug callbacks, and Start then opens the view chosen in the inspector
 * through its bootstrap.
 */
using System.Collections.Generic;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Debugging;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tools.ViewLauncher;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tools.ViewLauncher
{
    public class ViewLauncher : MonoBehaviour
    {

        [SerializeField]
        private ViewRegistrar _registrar;
        [SerializeField]
        private Canvas _viewManagerCanvas;
        [Space]
        [SerializeField]
        private BootstrapViews view;
        private Dictionary<BootstrapViews, IViewBoostrap> bootstrapMap;

        public ViewLauncher()
        {
            // Only CardUpgrade is mapped; choosing any other BootstrapViews value makes Start
            // throw KeyNotFoundException.
            this.bootstrapMap = new Dictionary<BootstrapViews, IViewBoostrap>
            {
                {BootstrapViews.CardUpgrade, new CardUpgradeViewBootstrap()}
            };
        }
        private void Awake()
        {
            ViewManager.Instance.LinkCanvas(_viewManagerCanvas);
            ViewManager.Instance.RegisterViews(_registrar);
            // The first two message callbacks discard their text; only the third forwards to
            // DebugTools.LogError.
            ViewManager.Instance.SetDebugMethods(delegate (string msg)
            {
            }, delegate (string msg)
            {
            }, delegate (string msg)
            {
                DebugTools.LogError(msg);
            });
        }

        private void Start()
        {
            this.bootstrapMap[this.view].OpenView();
        }
    }
}
