// Stand-in for the Helpshift customer-support service: logs each support request (its HelpshiftEvents) instead of opening it.
using System;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using UnityEngine;

namespace Evrivik.Core.HelpshiftImplementation
{
    public class HelpshiftManager : BaseSingleton<HelpshiftManager>, IEventObserver
    {
        public const string PlayerIdParameter = "playfab_id";
        public const string PlayerLevelParameter = "player_level";

        public override void Initialize()
        {
            EventRelay.Register(this, typeof(HelpshiftEvents));
            base.Initialize();
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is HelpshiftEvents)
            {
                Debug.Log("Helpshift: support request " + gameEvent);
            }
        }
    }
}
