using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI {
    public class DebugMenuTabs : MonoBehaviour {

        [SerializeField] private GameObject[] pages;

        /// <summary>
        /// Given an index, display the tab with matching index
        /// and hide the others.
        /// </summary>
        public void ToggleTab(int index) {
            // An index outside the range of pages, such as -1, hides every page instead of
            // throwing.
            for (int i = 0; i < pages.Length; ++i) {
                pages[i].SetActive(i == index);
            }
        }
    }
}
