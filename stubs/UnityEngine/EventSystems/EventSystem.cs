// Stand-in for UnityEngine.EventSystems.EventSystem, input modules and raycasters: selection is held; no pointer is ever over the UI.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> Systems = new List<EventSystem>();

        private GameObject _currentSelected;
        private bool _selecting;

        public static EventSystem current
        {
            get { return Systems.Count > 0 ? Systems[0] : null; }
            // Any value, null included, is put first here, while Unity reorders only an
            // EventSystem that is already registered and logs an error otherwise.
            set
            {
                Systems.Remove(value);
                Systems.Insert(0, value);
            }
        }

        public GameObject currentSelectedGameObject { get { return _currentSelected; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting || selected == _currentSelected)
            {
                return;
            }
            _selecting = true;
            ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.deselectHandler);
            _currentSelected = selected;
            ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.selectHandler);
            _selecting = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Systems.Add(this);
        }

        protected override void OnDisable()
        {
            Systems.Remove(this);
            base.OnDisable();
        }
    }
}
