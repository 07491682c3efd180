/*
 * Sends the configured tutorial completion event when the Toggle on the same GameObject turns on;
 * turning it off sends nothing. The listener is attached only while this component is enabled, so
 * changes made while it is disabled are not reported.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    [RequireComponent(typeof(Toggle))]
    public class TutorialToggleElementEventSender : TutorialElementEventSender
    {
        private Toggle eventToggle;

        private void Awake()
        {
            eventToggle = GetComponent<Toggle>();
        }

        private void OnEnable()
        {
            eventToggle.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable()
        {
            if (eventToggle != null)
            {
                eventToggle.onValueChanged.RemoveListener(OnValueChanged);
            }
        }

        private void OnValueChanged(bool selected)
        {
            if (selected)
            {
                SendEvent();
            }
        }
    }
}
