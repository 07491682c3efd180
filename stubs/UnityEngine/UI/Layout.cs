// Stand-in for UnityEngine.UI layout, masking, effects and canvas helpers: settings are held; no layout is computed and nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        private float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField]
        private float m_MinWidth = -1f;

        public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
    }
}
