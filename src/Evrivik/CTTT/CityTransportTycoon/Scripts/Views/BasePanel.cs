/*
 * Show activates the panel and then calls UpdateContent, so subclasses refresh their content each
 * time it appears; Hide only deactivates.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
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
