/*
 * At Start, every listed button gets a click listener that moves the highlight to that button's
 * position. ButtonsAreRegistered becomes true once the listeners are in place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components
{
    public class ButtonHighlight : MonoBehaviour
    {
        [SerializeField]
        private Button[] buttons;

        [SerializeField]
        private RectTransform highlight;

        public bool ButtonsAreRegistered { get; private set; }

        private void Start()
        {
            foreach (Button button in buttons)
            {
                // Each loop iteration has its own foreach variable, so each lambda captures its
                // own button.
                button.onClick.AddListener(() => HighlightButton(button));
            }

            ButtonsAreRegistered = true;
        }

        public void HighlightButton(Button button)
        {
            highlight.position = button.transform.position;
        }
    }
}
