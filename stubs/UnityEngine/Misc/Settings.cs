// Stand-in for UnityEngine.QualitySettings and Gizmos: quality values are held; gizmos draw nothing.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int _level = 5;

        public static int maximumLODLevel { get; set; }
        public static float shadowDistance { get; set; } = 150f;

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // Only stores the index; Unity also applies the level's settings, such as
            // shadowDistance.
            _level = index;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
