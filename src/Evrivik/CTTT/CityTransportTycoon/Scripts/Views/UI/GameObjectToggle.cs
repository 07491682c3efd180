/*
 * Shows either the selected or the unselected object, and remembers the last state in IsToggledOn.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI {
    public class GameObjectToggle : MonoBehaviour {
        [SerializeField] private GameObject SelectedState;
        [SerializeField] private GameObject UnselectedState;

        public bool IsToggledOn { get; private set; }

        public void ToggleTab(bool enable) {
            IsToggledOn = enable;

            SelectedState.SetActive(IsToggledOn);
            UnselectedState.SetActive(!IsToggledOn);
        }
    }
}
