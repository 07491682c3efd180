namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
    using System;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
    using System.Collections.Generic;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
    using Evrivik.Core.Singleton;
    using UnityEngine;
    using Evrivik.Core.Events;

    public class SelectBuildingInputMode : BaseInputMode, IEventObserver
    {
        /// <summary>
        /// Shared by Register and Unregister so both cover the same events.
        /// </summary>
        private readonly Type[] relayEventTypes = new Type[]
        {
            typeof(TransportLineEvent)
        };

        public SelectBuildingInputMode(InputModeId modeId) : base(modeId)
        {
        }

        /// <summary>
        /// Handles an incoming event.
        /// </summary>
        /// <param name="gameEvent">A game event that was dispatched.</param>
        /// <param name="data">Event data, if any.</param>
        public void HandleEvent(IComparable gameEvent, object data)
        {
            // The type test comes first so events of other enum types are ignored rather than
            // failing the cast.
            if (gameEvent is TransportLineEvent && (TransportLineEvent)gameEvent == TransportLineEvent.SelectedDepotTypeChanged)
            {
                // The data must be a List<ResourceTypeEnum>. Any other type throws
                // InvalidCastException, and null is stored as null.
                BaseSingleton<TransportLineEditor>.Instance.DisplayedResourceType = (List<ResourceTypeEnum>)data;
                BaseSingleton<TransportLineEditor>.Instance.DrawTransportLines(false);
            }
        }

        /// <summary>
        /// Enters the state.
        /// </summary>
        /// <param name="data">Optional data to pass to the mode.</param>
        public override void EnterMode(object data = null)
        {
            EventRelay.Register(this, relayEventTypes);
            EventRelay.Dispatch<CityStateEvent>(CityStateEvent.SelectBuildingStateEntered);
        }

        /// <summary>
        /// Called when we are exiting a state.
        /// </summary>
        public override void ExitMode()
        {
            BaseSingleton<TransportLineEditor>.Instance.ClearLineRenderers();
            // Uses the same type list as EnterMode, so line events stop reaching this mode once it
            // exits.
            EventRelay.Unregister(this, relayEventTypes);
        }
    }
}
