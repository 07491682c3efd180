using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CityTransportTycoon.Example
{
    /// <summary>
    /// The engine's part of the game: the boot and "City" scenes as the editor would build them, the frames, and the
    /// player's finger on the screen. The console program and the tests start the game through it.
    /// </summary>
    public static class GameHost
    {
        public const string BootScene = "Boot";
        public const string CityScene = "City";
        public const float FrameTime = 1f / 30f;

        /// <summary>How far a finger dragged off a UI element goes.</summary>
        private static readonly Vector2 DragOffDistance = new Vector2(0f, 200f);

        /// <summary>The reward bundle the boot scene's tutorial completion hands out (the starter pack).</summary>
        private const int TutorialRewardBundleId = 1;

        /// <summary>The canvas the view manager opens its views under.</summary>
        public static Canvas ViewCanvas { get; private set; }

        /// <summary>Points the connection check at this machine unless a setting already does, registers the scenes and loads the boot scene.</summary>
        public static void Start()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CTT_CONNECTION_CHECK_URL")))
            {
                Environment.SetEnvironmentVariable("CTT_CONNECTION_CHECK_URL", new Uri(typeof(GameHost).Assembly.Location).AbsoluteUri);
            }
            Engine.RegisterScene(BootScene, BuildBootScene);
            Engine.RegisterScene(CityScene, BuildCityScene);
            SceneManager.LoadScene(BootScene);
        }

        #region Scenes

        private static void BuildBootScene()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            ViewCanvas = new GameObject("Canvas").AddComponent<Canvas>();

            GameObject tutorialObject = new GameObject("TutorialManager");
            tutorialObject.SetActive(false);
            TutorialManager tutorialManager = tutorialObject.AddComponent<TutorialManager>();
            tutorialManager.TutorialSequenceManager = Resources.Load<TutorialSequenceManager>("ScriptableObjects/TutorialSequenceManager");
            tutorialManager.OnTutorialCompleted = new OnTutorialCompletedEvent();
            CTTOnTutorialCompletion completion = tutorialObject.AddComponent<CTTOnTutorialCompletion>();
            SetField(completion, "tutorialCompletionRewardBundleId", TutorialRewardBundleId);
            tutorialManager.OnTutorialCompleted.AddListener(completion.OnTutorialCompleted);
            tutorialObject.SetActive(true);

            GameObject initObject = new GameObject("GameInit");
            initObject.SetActive(false);
            GameInit gameInit = initObject.AddComponent<GameInit>();
            SetField(gameInit, "_registrar", Resources.Load<ViewRegistrar>("ScriptableObjects/ViewRegistrar"));
            SetField(gameInit, "_viewManagerCanvas", ViewCanvas);
            initObject.SetActive(true);
        }

        private static void BuildCityScene()
        {
            GameObject cameraTarget = new GameObject("CameraTarget");
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.SetActive(false);
            cameraObject.tag = "MainCamera";
            CityCamera cityCamera = cameraObject.AddComponent<CityCamera>();
            SetField(cityCamera, "cameraTarget", cameraTarget);
            cameraObject.SetActive(true);
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        #endregion

        #region Frames and the finger

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame(FrameTime);
            }
        }

        /// <summary>Runs frames until the condition holds; false when it still doesn't after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Engine.RunFrame(FrameTime);
            }
            return condition();
        }

        /// <summary>One finger from one screen point to another over the given frames, then lifted.</summary>
        public static void Drag(Vector2 from, Vector2 to, int frames)
        {
            Touch(0, from, TouchPhase.Began, Vector2.zero);
            Vector2 last = from;
            for (int i = 1; i <= frames; i++)
            {
                Vector2 position = Vector2.Lerp(from, to, (float)i / frames);
                Touch(0, position, from == to ? TouchPhase.Stationary : TouchPhase.Moved, position - last);
                last = position;
            }
            Touch(0, to, TouchPhase.Ended, Vector2.zero);
            Input.SetTouches();
            RunFrames(2);
        }

        /// <summary>Two fingers around a centre, their distance going from one value to another, then lifted.</summary>
        public static void Pinch(Vector2 centre, float fromDistance, float toDistance, int frames)
        {
            Vector2 from = new Vector2(fromDistance / 2f, 0f);
            Vector2 to = new Vector2(toDistance / 2f, 0f);
            TwoFingers(centre - from, centre + from, centre - to, centre + to, frames);
        }

        /// <summary>Two fingers from one pair of points to another, then lifted: their distance, their angle and their centre
        /// change together, as in a pinch, a twist and a two-finger slide up or down.</summary>
        public static void TwoFingers(Vector2 from1, Vector2 from2, Vector2 to1, Vector2 to2, int frames)
        {
            Vector2 fromSpan = from2 - from1;
            float twist = Vector2.SignedAngle(fromSpan, to2 - to1);
            for (int i = 0; i <= frames + 1; i++)
            {
                float t = Mathf.Clamp01((float)i / frames);
                Vector2 centre = Vector2.Lerp(from1 + from2, to1 + to2, t) / 2f;
                Vector2 half = Quaternion.Euler(0f, 0f, twist * t) * (fromSpan.normalized * Mathf.Lerp(fromSpan.magnitude, (to2 - to1).magnitude, t) / 2f);
                TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
                Input.SetTouches(MakeTouch(0, centre - half, phase, Vector2.zero), MakeTouch(1, centre + half, phase, Vector2.zero));
                Engine.RunFrame(FrameTime);
            }
            Input.SetTouches();
            RunFrames(2);
        }

        private static void Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 delta)
        {
            Input.SetTouches(MakeTouch(fingerId, position, phase, delta));
            Engine.RunFrame(FrameTime);
        }

        private static Touch MakeTouch(int fingerId, Vector2 position, TouchPhase phase, Vector2 delta)
        {
            return new Touch { fingerId = fingerId, position = position, phase = phase, deltaPosition = delta, deltaTime = FrameTime, tapCount = 1 };
        }

        #endregion

        #region The screen

        /// <summary>Presses the button or flips the toggle at an object path such as "OverviewHUDView/infrastructureButton"
        /// (the n-th of several objects with that path: "PATH#n"); false when none is there.</summary>
        public static bool Click(string path)
        {
            Selectable target = Find(path);
            if (!(target is Button || target is Toggle) || !target.interactable)
            {
                return false;
            }
            Press(target.gameObject, false);
            RunFrames(2);
            return true;
        }

        /// <summary>Types the text into the input field at an object path and ends the edit, as the keyboard does; false when none is there.</summary>
        public static bool Type(string path, string text)
        {
            InputField field = Find(path) as InputField;
            if (field == null || !field.interactable)
            {
                return false;
            }
            Press(field.gameObject, false);
            Engine.RunFrame(FrameTime, () =>
            {
                field.text = text;
                EventSystem.current.SetSelectedGameObject(null);
            });
            RunFrames(2);
            return true;
        }

        /// <summary>Presses the UI element at an object path and drags the finger off it before lifting it; false when none is there.</summary>
        public static bool DragOff(string path)
        {
            Selectable target = Find(path);
            if (target == null)
            {
                return false;
            }
            Press(target.gameObject, true);
            RunFrames(2);
            return true;
        }

        /// <summary>A finger on a UI element through the event system, each step handled in a frame: down on it, then lifted on
        /// it (a click) or first dragged off it. A canvas element's position is its screen point.</summary>
        private static void Press(GameObject target, bool dragOff)
        {
            Vector2 point = target.transform.position;
            PointerEventData finger = new PointerEventData(EventSystem.current) { pointerId = 0, position = point, pressPosition = point, eligibleForClick = true };
            IEnumerable<GameObject> hovered = target.GetComponentsInParent<Transform>().Select(t => t.gameObject).ToArray();
            Input.SetTouches(dragOff ? new[] { MakeTouch(0, point, TouchPhase.Began, Vector2.zero) } : new Touch[0]);
            Engine.RunFrame(FrameTime, () =>
            {
                finger.pointerEnter = target;
                foreach (GameObject entered in hovered)
                {
                    ExecuteEvents.Execute(entered, finger, ExecuteEvents.pointerEnterHandler);
                }
                if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != EventSystem.current.currentSelectedGameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null, finger);
                }
                finger.pointerPress = ExecuteEvents.ExecuteHierarchy(target, finger, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            });
            if (dragOff)
            {
                Input.SetTouches(MakeTouch(0, point + DragOffDistance, TouchPhase.Moved, DragOffDistance));
                Engine.RunFrame(FrameTime, () => Leave(finger, hovered));
                Input.SetTouches(MakeTouch(0, point + DragOffDistance, TouchPhase.Ended, Vector2.zero));
            }
            Engine.RunFrame(FrameTime, () =>
            {
                ExecuteEvents.Execute(finger.pointerPress, finger, ExecuteEvents.pointerUpHandler);
                if (finger.pointerEnter != null && finger.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
                {
                    ExecuteEvents.Execute(finger.pointerPress, finger, ExecuteEvents.pointerClickHandler);
                }
                Leave(finger, hovered);
            });
            Input.SetTouches();
        }

        private static void Leave(PointerEventData finger, IEnumerable<GameObject> hovered)
        {
            if (finger.pointerEnter == null)
            {
                return;
            }
            finger.pointerEnter = null;
            foreach (GameObject left in hovered)
            {
                ExecuteEvents.Execute(left, finger, ExecuteEvents.pointerExitHandler);
            }
        }

        /// <summary>The open views with their texts, buttons and fields, and what the camera shows of the city: its buildings, depots
        /// and vehicles at their screen points, and its bubbles with their texts and buttons, as the display would show them.</summary>
        public static string Screen()
        {
            System.Text.StringBuilder screen = new System.Text.StringBuilder();
            ILookup<Transform, KeyValuePair<string, Selectable>> buttons = Buttons().ToLookup(b => Panel(b.Value.transform), b => b);
            foreach (Transform panel in Panels())
            {
                screen.AppendLine("[" + panel.name + "]" + (panel.parent == ViewCanvas.transform ? string.Empty : " at " + Point(panel.position)));
                foreach (Text text in panel.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                {
                    screen.AppendLine("  " + text.name + ": " + text.text);
                }
                foreach (KeyValuePair<string, Selectable> button in buttons[panel])
                {
                    screen.AppendLine("  (" + button.Key + ")" + (button.Value is InputField field ? ": " + field.text : string.Empty));
                }
            }
            if (Camera.main != null)
            {
                screen.AppendLine("[city]");
                foreach (CityEntity entity in UnityEngine.Object.FindObjectsOfType<CityEntity>().Where(e => e.gameObject.activeInHierarchy && OnScreen(e.transform.position)))
                {
                    screen.AppendLine("  " + entity.SaveData.NumberedName + " at " + Point(entity.transform.position));
                }
                foreach (IGrouping<string, CityVehicle> vehicles in UnityEngine.Object.FindObjectsOfType<CityVehicle>()
                    .Where(v => v.gameObject.activeInHierarchy && OnScreen(v.transform.position)).GroupBy(v => v.name))
                {
                    screen.AppendLine("  " + vehicles.Key + " at " + string.Join(", ", vehicles.Select(v => Point(v.transform.position))));
                }
            }
            return screen.ToString();
        }

        /// <summary>The open views, then the city's bubbles within the screen (the prefab instances outside the views that hold texts or buttons).</summary>
        private static IEnumerable<Transform> Panels()
        {
            IEnumerable<Transform> views = ViewCanvas.GetComponentsInChildren<BaseView>().Where(v => v.transform.parent == ViewCanvas.transform).Select(v => v.transform);
            IEnumerable<Transform> bubbles = UnityEngine.Object.FindObjectsOfType<Text>().Cast<Component>().Concat(UnityEngine.Object.FindObjectsOfType<Selectable>())
                .Where(c => c.gameObject.activeInHierarchy && !c.transform.IsChildOf(ViewCanvas.transform))
                .Select(c => Panel(c.transform)).Where(b => b != null && OnScreen(b.position)).Distinct();
            return views.Concat(bubbles);
        }

        /// <summary>The view or bubble an object is part of: the view under the canvas, or the outermost prefab instance.</summary>
        private static Transform Panel(Transform transform)
        {
            Transform panel = null;
            for (Transform t = transform; t != null && t != ViewCanvas.transform; t = t.parent)
            {
                if (t.parent == ViewCanvas.transform || t.name.EndsWith("(Clone)"))
                {
                    panel = t;
                }
            }
            return panel;
        }

        /// <summary>The buttons, toggles and fields shown, in the order shown, each with its path; objects that share a path get "#n".</summary>
        private static List<KeyValuePair<string, Selectable>> Buttons()
        {
            List<Selectable> shown = Panels().SelectMany(p => p.GetComponentsInChildren<Selectable>()).Where(s => s is Button || s is Toggle || s is InputField).ToList();
            List<string> paths = shown.Select(s => PathOf(s.transform)).ToList();
            return shown.Select((s, i) => new KeyValuePair<string, Selectable>(paths[i]
                + (paths.Count(p => p == paths[i]) > 1 ? "#" + (paths.Take(i).Count(p => p == paths[i]) + 1) : string.Empty), s)).ToList();
        }

        /// <summary>The shown object at a path, or at the end of one ("General/reloadGame"); "PATH#n" is the n-th of several.</summary>
        private static Selectable Find(string path)
        {
            return Buttons().Where(b => ("/" + b.Key).EndsWith("/" + path) || ("/" + PathOf(b.Value.transform)).EndsWith("/" + path))
                .Select(b => b.Value).FirstOrDefault();
        }

        private static bool OnScreen(Vector3 position)
        {
            Vector3 point = Camera.main.WorldToScreenPoint(position);
            return point.z > 0f && point.x >= 0f && point.y >= 0f && point.x <= UnityEngine.Screen.width && point.y <= UnityEngine.Screen.height;
        }

        private static string Point(Vector3 position)
        {
            Vector3 point = Camera.main.WorldToScreenPoint(position);
            return Mathf.RoundToInt(point.x) + " " + Mathf.RoundToInt(point.y);
        }

        private static string PathOf(Transform transform)
        {
            return transform.parent == null || transform.parent == ViewCanvas.transform ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }

        #endregion
    }
}
