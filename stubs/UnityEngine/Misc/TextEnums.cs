// Stand-in for UnityEngine's text settings: FontStyle.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1
    }
}
