using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    /// <summary>
    /// A sub-panel of a view that refreshes its content when shown.
    /// </summary>
    public abstract class BasePanel : MonoBehaviour
    {
        public abstract void UpdateContent();

        public void Show()
        {
            gameObject.SetActive(true);
            UpdateContent();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
