// Stand-in for UnityEngine.EventSystems event data: BaseEventData and PointerEventData.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left is defined here, while Unity's InputButton also has Right (1) and Middle (2).
        /// </summary>
        public enum InputButton
        {
            Left = 0
        }

        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            useDragThreshold = true;
        }

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool useDragThreshold { get; set; }
        public InputButton button { get; set; }

        public GameObject pointerPress
        {
            get { return _pointerPress; }
            set
            {
                if (_pointerPress != value)
                {
                    lastPress = _pointerPress;
                    _pointerPress = value;
                }
            }
        }

        private GameObject _pointerPress;

        public override string ToString()
        {
            return "<b>Position</b>: " + position + "\n<b>delta</b>: " + delta + "\n<b>pointerId</b>: " + pointerId + "\n<b>pointerPress</b>: " + pointerPress;
        }
    }
}
