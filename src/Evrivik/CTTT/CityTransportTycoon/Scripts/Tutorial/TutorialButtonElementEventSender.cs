/*
 * Sends the configured tutorial step completion event each time the Button on the same GameObject
 * is clicked. The listener is registered for the component's whole lifetime, from Awake to
 * OnDestroy, not only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    [RequireComponent(typeof(Button))]
    public class TutorialButtonElementEventSender : TutorialElementEventSender
    {
        private Button eventButton;

        private void Awake()
        {
            eventButton = GetComponent<Button>();
            eventButton.onClick.AddListener(OnClick);
        }

        private void OnDestroy()
        {
            if (eventButton != null)
            {
                eventButton.onClick.RemoveListener(OnClick);
            }
        }

        private void OnClick()
        {
            SendEvent();
        }
    }
}
