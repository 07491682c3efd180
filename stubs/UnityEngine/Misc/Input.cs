// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: a touchscreen whose touches the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _previousKeys = new HashSet<KeyCode>();

        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// Only EndFrame sets this, to zero, so the scroll axis reads zero here; Unity reports
        /// wheel motion.
        /// </summary>
        public static Vector2 mouseScrollDelta { get; private set; }
        public static int touchCount { get { return _touches.Length; } }

        /// <summary>Stand-in only: sets the touches the screen reports until changed.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        /// <summary>
        /// Nothing fills _keys, so this is always false here, unlike Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key) && !_previousKeys.Contains(key); }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel": return mouseScrollDelta.y * 0.1f;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        internal static void EndFrame()
        {
            _previousKeys.Clear();
            _previousKeys.UnionWith(_keys);
            mouseScrollDelta = Vector2.zero;
        }
    }
}
