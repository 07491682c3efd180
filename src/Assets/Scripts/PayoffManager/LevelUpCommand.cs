using System;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Command;
using Evrivik.CTTT.CityTransportTycoon.Scripts.LevelUp;
using UnityEngine;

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
            this.onCommandExecuted = onCommandExecuted;
            WasKilled = false;
            ViewManager.Instance.onViewClosed += OnViewClosed;
            ViewManager.Instance.AddView(WindowIDEnum.LevelUp, null);
        }

        public bool Kill()
        {
            if (ViewManager.Instance.IsActiveView(WindowIDEnum.LevelUp))
            {
                ViewManager.Instance.RemoveView(WindowIDEnum.LevelUp, null, true);
                WasKilled = true;
            }

            return WasKilled;
        }
        
        #endregion
        
        #region Callbacks
        
        private void OnViewClosed(IComparable viewId)
        {
            if (((WindowIDEnum) viewId) == WindowIDEnum.LevelUp)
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
