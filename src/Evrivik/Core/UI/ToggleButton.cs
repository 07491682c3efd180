/*
 * Flips isToggled on each click, shows the primary visual when off and the secondary visual when
 * on, then invokes the callback for the state just entered.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.Core.UI
{
    [RequireComponent(typeof(Button))]
    public class ToggleButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject primaryVisual;

        [SerializeField]
        private GameObject secondaryVisual;

        public bool isToggled;

        public Action primaryStateEnteredCallBack;
        public Action secondaryStateEnteredCallback;

        private Button button;

        public bool Interactable
        {
            // Works only after Awake has cached the button.
            set { button.interactable = value; }
        }

        private void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);
            // Syncs the visuals with isToggled as set before Awake; code that changes isToggled
            // later must call UpdateVisuals itself.
            UpdateVisuals();
        }

        public void UpdateVisuals()
        {
            primaryVisual.SetActive(!isToggled);
            secondaryVisual.SetActive(isToggled);
        }

        private void OnClick()
        {
            isToggled = !isToggled;
            UpdateVisuals();
            (isToggled ? secondaryStateEnteredCallback : primaryStateEnteredCallBack).SafeInvoke();
        }
    }
}
