/*
 * Hooks up the close button while enabled and, when the view first starts, announces every
 * resource type as the selected depot types. Closing requests the overview input mode.
 */
using System;
using System.Linq;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class TransportLinesHUDView : BaseView
    {
        [SerializeField]
        private Button closeButton;

        private void OnEnable()
        {
            closeButton.onClick.AddListener(OnCloseButtonPressed);
        }

        private void OnDisable()
        {
            closeButton.onClick.RemoveListener(OnCloseButtonPressed);
        }

        private void Start()
        {
            // Start runs once per component lifetime, so disabling and re-enabling the view does
            // not dispatch this again.
            EventRelay.Dispatch(TransportLineEvent.SelectedDepotTypeChanged,
                Enum.GetValues(typeof(ResourceTypeEnum)).Cast<ResourceTypeEnum>().ToList());
        }

        private void OnCloseButtonPressed()
        {
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
        }
    }
}
