// Stand-in for UnityEngine.UI graphics: Graphic, MaskableGraphic, Text, Image and RawImage hold their state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material _defaultGraphicMaterial;

        [SerializeField]
        private Color m_Color = Color.white;

        private Material _material;

        public static Material defaultGraphicMaterial
        {
            get { return _defaultGraphicMaterial ?? (_defaultGraphicMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return _material != null ? _material : defaultMaterial; } set { _material = value; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = string.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Image : MaskableGraphic
    {
        /// <summary>
        /// This enum has no members, unlike Unity's, which has Simple, Sliced, Tiled and Filled, so
        /// only the default value 0 exists here.
        /// </summary>
        public enum Type
        {
        }

        [SerializeField]
        private Type m_Type;

        [SerializeField]
        private float m_FillAmount = 1f;

        private Sprite _sprite;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
    }
}
