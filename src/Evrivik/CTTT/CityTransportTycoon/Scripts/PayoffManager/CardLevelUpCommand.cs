/*
 * Shows the card upgrade view for one card and reports completion when that view closes. Execute
 * subscribes to the view manager's close event before adding the view. On the first close of that
 * view, OnViewClosed unsubscribes and calls the stored callback, unless Kill has marked the
 * command as killed.
 */
using System;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Command;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PayoffManager
{
    public class CardLevelUpCommand : ICommand
    {
        #region Private Variables

        Action<ICommand> onCommandExecuted;

        #endregion
        
        #region Constructor

        public CardLevelUpCommand()
        {
            
        }

        #endregion



        #region ICommand implementation

        public bool WasKilled { get; set; }

        public void Execute(Action<ICommand> onCommandExecuted = null, params object[] data)
        {
            // A first element that isn't CardData becomes null through the as cast and is still
            // passed to the view; an empty data array throws.
            CardData cardData = data[0] as CardData;
            this.onCommandExecuted = onCommandExecuted;
            WasKilled = false;
            ViewManager.Instance.onViewClosed += OnViewClosed;
            ViewManager.Instance.AddView(View.CardUpgradeView, cardData);
        }

        public bool Kill()
        {
            // Kill removes the view only when it is active; otherwise it returns whatever
            // WasKilled already holds, which Execute resets to false.
            if (ViewManager.Instance.IsActiveView(View.CardUpgradeView))
            {
                ViewManager.Instance.RemoveView(View.CardUpgradeView, null, true);
                WasKilled = true;
            }

            return WasKilled;
        }
        
        #endregion
        
        #region Callbacks
        
        private void OnViewClosed(IComparable viewId)
        {
            // Unboxing throws InvalidCastException if the id is not a boxed int; when other views
            // close, the subscription stays in place.
            if (((int) viewId) == View.CardUpgradeView)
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
