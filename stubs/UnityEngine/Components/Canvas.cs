// Stand-in for UnityEngine's UI roots: Canvas, CanvasGroup and CanvasRenderer; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
    }
}
