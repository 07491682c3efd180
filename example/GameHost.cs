using System;
using System.Linq;
using System.Reflection;
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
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
            for (int i = 0; i <= frames + 1; i++)
            {
                float half = Mathf.Lerp(fromDistance, toDistance, Mathf.Clamp01((float)i / frames)) / 2f;
                TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
                Input.SetTouches(MakeTouch(0, centre - new Vector2(half, 0f), phase, Vector2.zero), MakeTouch(1, centre + new Vector2(half, 0f), phase, Vector2.zero));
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

        /// <summary>Presses the button or flips the toggle at an object path such as "OverviewHUDView/infrastructureButton"; false when none is there.</summary>
        public static bool Click(string path)
        {
            Selectable target = UnityEngine.Object.FindObjectsOfType<Selectable>()
                .Where(s => s.gameObject.activeInHierarchy && ("/" + PathOf(s.transform)).EndsWith("/" + path))
                .FirstOrDefault();
            switch (target)
            {
                case Button button when button.interactable:
                    button.onClick.Invoke();
                    break;
                case Toggle toggle when toggle.interactable:
                    toggle.isOn = !toggle.isOn;
                    break;
                default:
                    return false;
            }
            RunFrames(2);
            return true;
        }

        /// <summary>The open views with their texts and buttons, as the display would show them.</summary>
        public static string Screen()
        {
            System.Text.StringBuilder screen = new System.Text.StringBuilder();
            foreach (BaseView view in ViewCanvas.GetComponentsInChildren<BaseView>().Where(v => v.transform.parent == ViewCanvas.transform))
            {
                screen.AppendLine("[" + view.name + "]");
                foreach (Text text in view.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                {
                    screen.AppendLine("  " + text.name + ": " + text.text);
                }
                foreach (Selectable selectable in view.GetComponentsInChildren<Selectable>().Where(s => s is Button || s is Toggle))
                {
                    screen.AppendLine("  (" + PathOf(selectable.transform) + ")");
                }
            }
            return screen.ToString();
        }

        private static string PathOf(Transform transform)
        {
            return transform.parent == null || transform.parent == ViewCanvas.transform ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }

        #endregion
    }
}
