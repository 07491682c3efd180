using System;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Command;
using Evrivik.CTTT.CityTransportTycoon.Scripts.CityMVC.UpgradeTree;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.OpenCard.ChestOpen;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using UnityEngine;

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
            CardData cardData = data[0] as CardData;
            this.onCommandExecuted = onCommandExecuted;
            WasKilled = false;
            ViewManager.Instance.onViewClosed += OnViewClosed;
            ViewManager.Instance.AddView(CardViewIdEnum.ShowMaxLevel, cardData);
        }

        public bool Kill()
        {
            if (ViewManager.Instance.IsActiveView(CardViewIdEnum.ShowMaxLevel))
            {
                ViewManager.Instance.RemoveView(CardViewIdEnum.ShowMaxLevel, null, true);
                WasKilled = true;
            }

            return WasKilled;
        }
        
        #endregion
        
        #region Callbacks
        
        private void OnViewClosed(IComparable viewId)
        {
            if (((CardViewIdEnum) viewId) == CardViewIdEnum.ShowMaxLevel)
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
