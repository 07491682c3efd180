/*
 * Opens the card opening view with a card pack and reports completion through the stored callback
 * once that view closes, unless Kill removed it first.
 */
using System;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Command;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PayoffManager
{
    public class CardOpeningCommand : ICommand
    {
        #region Private Variables

        Action<ICommand> onCommandExecuted;

        #endregion
        
        #region Constructor
        
        public CardOpeningCommand()
        {
            
        }

        #endregion

        #region ICommand implementation

        public bool WasKilled { get; set; }

        public bool Kill()
        {
            // The view is removed only when it is active; otherwise the method returns the current
            // WasKilled, which Execute resets to false.
            if (ViewManager.Instance.IsActiveView(View.CardOpening))
            {
                ViewManager.Instance.RemoveView(View.CardOpening, null, true);
                WasKilled = true;
            }

            return WasKilled;
        }
        
        public void Execute(Action<ICommand> onCommandExecuted = null, params object[] data)
        {
            // This is a direct cast, so a first element that isn't AllCardPackData throws
            // InvalidCastException instead of becoming null.
            var packData = (AllCardPackData) data[0];
            this.onCommandExecuted = onCommandExecuted;
            WasKilled = false;
            ViewManager.Instance.onViewClosed += OnViewClosed;
            ViewManager.Instance.AddView(View.CardOpening, packData);
        }

        #endregion
        
        #region Callbacks

        private void OnViewClosed(IComparable viewId)
        {
            // Closes of other views are ignored and leave the handler attached; the handler
            // detaches on the first close of this view.
            if (((int) viewId) == View.CardOpening)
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
