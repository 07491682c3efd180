/*
 * Creates one hidden, persistent host object on demand; the draw helpers do nothing until it
 * exists. They forward to Gizmos, which draws only during gizmo drawing callbacks.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Utils
{
    public class DebugSystem : MonoBehaviour
    {
        private static DebugSystem instance;

        public static void InstantiateAndCreate()
        {
            // Repeated calls do nothing once the instance exists, so it is safe to call from more
            // than one entry point.
            if (instance == null)
            {
                // HideAndDontSave keeps the object out of the hierarchy view and out of saved
                // scenes; DontDestroyOnLoad keeps it alive across scene loads.
                var go = new GameObject("DebugSystem") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DebugSystem>();
            }
        }

        public static void DrawLine(Vector3 from, Vector3 to, Color color)
        {
            if (instance != null)
            {
                // Gizmos.color is shared state, so the colour stays set for any gizmo drawn after
                // this one.
                Gizmos.color = color;
                Gizmos.DrawLine(from, to);
            }
        }

        public static void DrawSphere(Vector3 center, float radius, Color color)
        {
            if (instance != null)
            {
                Gizmos.color = color;
                // Draws only a wireframe outline of the sphere.
                Gizmos.DrawWireSphere(center, radius);
            }
        }

        public static void DrawLabel(Vector3 position, string text, Color color, int fontSize = 12, FontStyle fontStyle = FontStyle.Normal)
        {
        }
    }
}
