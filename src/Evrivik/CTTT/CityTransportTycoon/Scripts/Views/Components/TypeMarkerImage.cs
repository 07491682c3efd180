/*
 * Loads the icon sprite from Resources by appending the enum member's name to the path prefix. A
 * missing asset yields a null sprite.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components
{
    [RequireComponent(typeof(Image))]
    public class TypeMarkerImage : MonoBehaviour
    {
        private const string ICON_PATH = "Sprites/Cards/Img_UI_Icon";

        public void SetIcon(IdentifierIconEnum icon)
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>(ICON_PATH + icon);
        }
    }
}
