using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.Events;
using Evrivik.Core.InputSystem;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    /// <summary>
    /// A locked InputMode where the world cannot be interacted with, necessary for very few states.
    /// E.g: Editing Transport lines as a new depot.
    /// </summary>
    public class WorldLockedInputMode : BaseInputMode
    {
        public WorldLockedInputMode(InputModeId modeId) : base(modeId)
        {
        }

        public override void EnterMode(object data = null)
        {
            // Tells listeners the world is now locked. The data argument is ignored, and nothing
            // is sent on exit.
            EventRelay.Dispatch(CityStateEvent.WorldLockedStateEntered, null);
        }

        public override void ExitMode()
        {
        }
    }
}
