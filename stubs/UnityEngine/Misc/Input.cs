// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: a touchscreen whose touches, mouse and keys the host sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum TouchType
    {
        Direct = 0,
        Indirect = 1,
        Stylus = 2
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public float radius { get; set; }
        public TouchType type { get; set; }
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly bool[] _mouseButtons = new bool[3];
        private static readonly bool[] _previousMouseButtons = new bool[3];
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _previousKeys = new HashSet<KeyCode>();
        private static Vector3 _previousMousePosition;

        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get { return true; } }
        public static bool mousePresent { get { return false; } }
        public static bool backButtonLeavesApp { get; set; }
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static bool anyKey { get { return _keys.Count > 0 || Array.Exists(_mouseButtons, b => b); } }
        public static bool anyKeyDown { get { return _keys.Any(k => !_previousKeys.Contains(k)) || GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2); } }

        /// <summary>Stand-in only: sets the touches the screen reports until changed.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
        }

        /// <summary>Stand-in only: sets the mouse position and whether its left button is held, until changed.</summary>
        public static void SetMouse(Vector2 position, bool button0)
        {
            mousePosition = position;
            _mouseButtons[0] = button0;
        }

        /// <summary>Stand-in only: sets the mouse wheel movement of the coming frame.</summary>
        public static void SetMouseScroll(Vector2 delta)
        {
            mouseScrollDelta = delta;
        }

        /// <summary>Stand-in only: sets whether a key is held, until changed.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                _keys.Add(key);
            }
            else
            {
                _keys.Remove(key);
            }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetMouseButton(int button) { return _mouseButtons[button]; }
        public static bool GetMouseButtonDown(int button) { return _mouseButtons[button] && !_previousMouseButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !_mouseButtons[button] && _previousMouseButtons[button]; }
        public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key) && !_previousKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !_keys.Contains(key) && _previousKeys.Contains(key); }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel": return mouseScrollDelta.y * 0.1f;
                case "Mouse X": return (mousePosition.x - _previousMousePosition.x) * 0.1f;
                case "Mouse Y": return (mousePosition.y - _previousMousePosition.y) * 0.1f;
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        internal static void EndFrame()
        {
            Array.Copy(_mouseButtons, _previousMouseButtons, _mouseButtons.Length);
            _previousKeys.Clear();
            _previousKeys.UnionWith(_keys);
            _previousMousePosition = mousePosition;
            mouseScrollDelta = Vector2.zero;
        }
    }
}
