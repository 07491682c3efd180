// Stand-in for UnityEngine.UI.ScrollRect: holds its normalized position and velocity, keeps its scrollbars in step and raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IEndDragHandler
    {
        public enum MovementType
        {
            /// <summary>
            /// Unity's Unrestricted (0) is not declared; the other two keep Unity's numbers.
            /// </summary>
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private MovementType m_MovementType = MovementType.Elastic;

        private Vector2 _normalizedPosition;
        private Scrollbar _horizontalScrollbar;
        private Scrollbar _verticalScrollbar;
        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        public Scrollbar horizontalScrollbar
        {
            get { return _horizontalScrollbar; }
            set
            {
                _horizontalScrollbar?.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                _horizontalScrollbar = value;
                _horizontalScrollbar?.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, _normalizedPosition.y)); }
        }

        /// <summary>
        /// Does nothing here, while in Unity it ends the drag that OnBeginDrag started.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        private void SetHorizontalNormalizedPosition(float value)
        {
            horizontalNormalizedPosition = value;
        }

        private void SetNormalizedPosition(Vector2 value)
        {
            if (m_MovementType == MovementType.Clamped)
            {
                value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
            }
            if (_normalizedPosition.Equals(value))
            {
                return;
            }
            _normalizedPosition = value;
            _horizontalScrollbar?.SetValueWithoutNotify(value.x);
            _verticalScrollbar?.SetValueWithoutNotify(value.y);
            _onValueChanged.Invoke(value);
        }
    }
}
