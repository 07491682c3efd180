/*
 * Static touch-gesture recognizer reading Unity's Input touches. The first subscription to any
 * event creates a driver MonoBehaviour on an object kept across scene loads, and its Update runs
 * ProcessTouches each frame, moving one shared state machine between no touch, one tracked finger,
 * a two-finger gesture and an ignored touch. One finger raises touch, drag on each move, at most
 * one hold, and touchEnd on release. Two or more fingers raise multiTouch, then multiDrag with old
 * and new center, pinch ratio and rotation, then multiTouchEnd, using only the first two touches.
 */
using System;
using Evrivik.Core.WindowedTouchBlocker;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Evrivik.Core.InputSystem
{
    public static class InputSystem
    {
        private enum TouchState
        {
            None,
            Single,
            Multi,
            /// <summary>
            /// Ignored lasts until every finger lifts: it is entered for a touch whose start
            /// WindowedInputBlocker.Blocks rejects, or for a finger left down after a two-finger
            /// gesture, and no single-touch events fire meanwhile.
            /// </summary>
            Ignored
        }

        private class InputDriver : MonoBehaviour
        {
            private void Update()
            {
                ProcessTouches();
            }
        }

        private static InputDriver driver;
        private static TouchState state;
        private static Vector2 touchStart;
        private static Vector2 lastPosition;
        private static Vector2 lastCenter;
        private static Vector2 lastSpan;
        private static float holdTime;
        private static bool holdPossible;

        private static Action<Vector2> touch;
        private static Action<Vector2, Vector2> drag;
        private static Action touchEnd;
        private static Action hold;
        private static Action<Vector2, Vector2> multiTouch;
        private static Action<Vector2, Vector2, float, float> multiDrag;
        private static Action multiTouchEnd;

        /// <summary>
        /// Distance from the start position at which a hold is cancelled; a hold can only fire when
        /// this is above 0, since a distance is never negative and 0 &gt;= 0 cancels it.
        /// </summary>
        public static float HoldThreshold { get; set; }

        public static float HoldInterval { get; set; }

        public static int TouchCount { get; private set; }

        public static Vector2 CurrentDragPos { get; private set; }

        public static event Action<Vector2> onTouch { add { EnsureDriver(); touch += value; } remove { touch -= value; } }

        public static event Action<Vector2, Vector2> onDrag { add { EnsureDriver(); drag += value; } remove { drag -= value; } }

        public static event Action onTouchEnd { add { EnsureDriver(); touchEnd += value; } remove { touchEnd -= value; } }

        public static event Action onHold { add { EnsureDriver(); hold += value; } remove { hold -= value; } }

        public static event Action<Vector2, Vector2> onMultiTouch { add { EnsureDriver(); multiTouch += value; } remove { multiTouch -= value; } }

        public static event Action<Vector2, Vector2, float, float> onMultiDrag { add { EnsureDriver(); multiDrag += value; } remove { multiDrag -= value; } }

        public static event Action onMultiTouchEnd { add { EnsureDriver(); multiTouchEnd += value; } remove { multiTouchEnd -= value; } }

        public static void ResetSelectedGameObject()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }

        private static void EnsureDriver()
        {
            if (driver == null)
            {
                GameObject driverObject = new GameObject("InputSystem");
                UnityEngine.Object.DontDestroyOnLoad(driverObject);
                driver = driverObject.AddComponent<InputDriver>();
                state = TouchState.None;
            }
        }

        private static void ProcessTouches()
        {
            int count = Input.touchCount;
            TouchCount = count;

            // Branch order matters: a second finger takes over even during a single touch, going
            // straight to Multi without a touchEnd for the first finger.
            if (count >= 2 && state != TouchState.Ignored)
            {
                ProcessMultiTouch(Input.GetTouch(0).position, Input.GetTouch(1).position);
            }
            else if (state == TouchState.Multi)
            {
                // A finger still down after the two-finger gesture is ignored rather than starting
                // a new drag.
                state = count == 0 ? TouchState.None : TouchState.Ignored;
                multiTouchEnd?.Invoke();
            }
            else if (count == 0)
            {
                TouchState previous = state;
                state = TouchState.None;
                if (previous == TouchState.Single)
                {
                    touchEnd?.Invoke();
                }
            }
            else if (state == TouchState.None)
            {
                BeginTouch(Input.GetTouch(0).position);
            }
            else if (state == TouchState.Single)
            {
                MoveTouch(Input.GetTouch(0).position);
            }
        }

        private static void BeginTouch(Vector2 position)
        {
            if (WindowedInputBlocker.Blocks(position))
            {
                state = TouchState.Ignored;
                return;
            }

            state = TouchState.Single;
            touchStart = position;
            lastPosition = position;
            CurrentDragPos = position;
            holdTime = 0f;
            holdPossible = true;
            touch?.Invoke(position);
        }

        private static void MoveTouch(Vector2 position)
        {
            // Time accumulates only on frames after BeginTouch; for example, HoldInterval 0.5 at
            // 60 fps fires hold about 30 frames after the touch starts.
            holdTime += UnityEngine.Time.deltaTime;
            if (position != lastPosition)
            {
                Vector2 previous = lastPosition;
                lastPosition = position;
                CurrentDragPos = position;
                drag?.Invoke(previous, position);
            }

            // Once the finger strays HoldThreshold from its start, hold is cancelled for the rest
            // of this touch, even if the finger moves back.
            if ((position - touchStart).magnitude >= HoldThreshold)
            {
                holdPossible = false;
            }
            else if (holdPossible && holdTime >= HoldInterval)
            {
                holdPossible = false;
                hold?.Invoke();
            }
        }

        private static void ProcessMultiTouch(Vector2 first, Vector2 second)
        {
            Vector2 center = (first + second) * 0.5f;
            Vector2 span = second - first;

            if (state != TouchState.Multi)
            {
                state = TouchState.Multi;
                multiTouch?.Invoke(first, second);
            }
            else if (center != lastCenter || span != lastSpan)
            {
                // Relative change in finger spacing: fingers 100 px apart that move to 120 give
                // 0.2, and 80 gives -0.2; a zero previous span gives 0 instead of dividing by
                // zero.
                float pinchRatio = lastSpan.magnitude > 0f ? span.magnitude / lastSpan.magnitude - 1f : 0f;
                // Signed rotation in degrees of the finger-to-finger vector since the last frame,
                // counterclockwise positive: (100,0) to (0,100) gives 90.
                multiDrag?.Invoke(lastCenter, center, pinchRatio, Vector2.SignedAngle(lastSpan, span));
            }

            // Stored on every multi frame, including the first, so each multiDrag measures change
            // from the previous frame.
            lastCenter = center;
            lastSpan = span;
        }
    }
}
