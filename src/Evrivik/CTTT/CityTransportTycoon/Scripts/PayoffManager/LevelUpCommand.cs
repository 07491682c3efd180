/*
 * Shows the level-up ceremony view and reports completion through the stored callback when that
 * view closes, unless Kill removed it first.
 */
using System;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Command;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PayoffManager
{
    public class LevelUpCommand : ICommand
    {
        #region Private Variables

        Action<ICommand> onCommandExecuted;

        #endregion

        #region Constructor

        public LevelUpCommand()
        {
            
        }

        #endregion
        
        #region ICommand implementation

        public bool WasKilled { get; set; }

        public void Execute(Action<ICommand> onCommandExecuted = null, params object[] data)
        {
            // Any data arguments are ignored; the view is opened with null.
            this.onCommandExecuted = onCommandExecuted;
            WasKilled = false;
            ViewManager.Instance.onViewClosed += OnViewClosed;
            ViewManager.Instance.AddView(View.LevelupCeremony, null);
        }

        public bool Kill()
        {
            // The view is removed only when it is active; otherwise the method returns the current
            // WasKilled, which Execute resets to false.
            if (ViewManager.Instance.IsActiveView(View.LevelupCeremony))
            {
                ViewManager.Instance.RemoveView(View.LevelupCeremony, null, true);
                WasKilled = true;
            }

            return WasKilled;
        }
        
        #endregion
        
        #region Callbacks
        
        private void OnViewClosed(IComparable viewId)
        {
            // The handler unsubscribes only when the ceremony view itself closes, so it acts once
            // for that view, and the callback fires only if WasKilled is still false.
            if (((int) viewId) == View.LevelupCeremony)
            {
                ViewManager.Instance.onViewClosed -= OnViewClosed;
                if (!this.WasKilled)
                {
                    this.onCommandExecuted.SafeInvoke(this);
                }
            }

        }

        #endregion
    }
}
