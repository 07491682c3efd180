using System;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using UnityEngine;

namespace Evrivik.Core.HelpshiftImplementation
{
    /// <summary>
    /// Customer support: every <see cref="HelpshiftEvents"/> request opens the support web app.
    /// </summary>
    public class HelpshiftManager : BaseSingleton<HelpshiftManager>, IEventObserver
    {
        public const string PlayerIdParameter = "playfab_id";
        public const string PlayerLevelParameter = "player_level";

        private const string SupportUrl = "https://support-placeholder.helpshift.com/a/city-transport-tycoon/";

        public override void Initialize()
        {
            EventRelay.Register(this, typeof(HelpshiftEvents));
            base.Initialize();
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is HelpshiftEvents)
            {
                Application.OpenURL(SupportUrl);
            }
        }
    }
}
