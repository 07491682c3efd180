// Stand-in for UnityEngine.UI.ScrollRect: holds its normalized position and velocity, keeps its scrollbars in step and raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        public enum ScrollbarVisibility
        {
            Permanent = 0,
            AutoHide = 1,
            AutoHideAndExpandViewport = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Vertical = true;

        [SerializeField]
        private MovementType m_MovementType = MovementType.Elastic;

        [SerializeField]
        private float m_Elasticity = 0.1f;

        [SerializeField]
        private bool m_Inertia = true;

        [SerializeField]
        private float m_DecelerationRate = 0.135f;

        [SerializeField]
        private float m_ScrollSensitivity = 1f;

        private Vector2 _normalizedPosition;
        private Scrollbar _horizontalScrollbar;
        private Scrollbar _verticalScrollbar;
        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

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

        public Scrollbar verticalScrollbar
        {
            get { return _verticalScrollbar; }
            set
            {
                _verticalScrollbar?.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                _verticalScrollbar = value;
                _verticalScrollbar?.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set { SetNormalizedPosition(value); }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, _normalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(_normalizedPosition.x, value)); }
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        public virtual void OnScroll(PointerEventData data)
        {
        }

        private void SetHorizontalNormalizedPosition(float value)
        {
            horizontalNormalizedPosition = value;
        }

        private void SetVerticalNormalizedPosition(float value)
        {
            verticalNormalizedPosition = value;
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
