using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Utils
{
    /// <summary>
    /// Drawing for the debug visualisers, called from their OnDrawGizmos once the system is created.
    /// Lines and spheres are gizmos; label text needs the editor's scene view, so the player build draws no labels.
    /// </summary>
    public class DebugSystem : MonoBehaviour
    {
        private static DebugSystem instance;

        /// <summary>
        /// Creates the hidden, persistent debug system object; drawing is off until then.
        /// </summary>
        public static void InstantiateAndCreate()
        {
            if (instance == null)
            {
                var go = new GameObject("DebugSystem") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DebugSystem>();
            }
        }

        public static void DrawLine(Vector3 from, Vector3 to, Color color)
        {
            if (instance != null)
            {
                Gizmos.color = color;
                Gizmos.DrawLine(from, to);
            }
        }

        public static void DrawSphere(Vector3 center, float radius, Color color)
        {
            if (instance != null)
            {
                Gizmos.color = color;
                Gizmos.DrawWireSphere(center, radius);
            }
        }

        public static void DrawLabel(Vector3 position, string text, Color color, int fontSize = 12, FontStyle fontStyle = FontStyle.Normal)
        {
        }
    }
}
