// Stand-in for UnityEngine.UI.InputField: holds its text and raises onValueChanged and onEndEdit; no keyboard is shown.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ISubmitHandler
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        public enum LineType
        {
            SingleLine = 0,
            MultiLineSubmit = 1,
            MultiLineNewline = 2
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private int m_CharacterLimit;

        [SerializeField]
        private ContentType m_ContentType;

        [SerializeField]
        private LineType m_LineType;

        [SerializeField]
        private bool m_ReadOnly;

        private Text _textComponent;
        private SubmitEvent _onEndEdit = new SubmitEvent();
        private OnChangeEvent _onValueChanged = new OnChangeEvent();

        public Text textComponent { get { return _textComponent; } set { _textComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get; set; }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }
        public SubmitEvent onEndEdit { get { return _onEndEdit; } set { _onEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                isFocused = true;
            }
        }

        public void DeactivateInputField()
        {
            if (isFocused)
            {
                isFocused = false;
                _onEndEdit.Invoke(m_Text);
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (isFocused)
            {
                DeactivateInputField();
            }
            else
            {
                ActivateInputField();
            }
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            caretPosition = Math.Min(caretPosition, m_Text.Length);
            UpdateLabel();
            if (sendCallback)
            {
                _onValueChanged.Invoke(m_Text);
            }
        }

        private void UpdateLabel()
        {
            if (_textComponent != null)
            {
                _textComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            }
            if (placeholder != null)
            {
                placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }
    }
}
