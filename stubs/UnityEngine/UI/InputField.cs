// Stand-in for UnityEngine.UI.InputField: holds its text and raises onValueChanged and onEndEdit; no keyboard is shown.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType
        {
            /// <summary>
            /// Only two of Unity's content types are declared, and their numbers match Unity's, so
            /// serialized values keep their meaning.
            /// </summary>
            Password = 7,
            Pin = 8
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

        private Text _textComponent;
        private SubmitEvent _onEndEdit = new SubmitEvent();
        private OnChangeEvent _onValueChanged = new OnChangeEvent();

        public Graphic placeholder { get; set; }
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }
        public SubmitEvent onEndEdit { get { return _onEndEdit; } set { _onEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                // Focus is set at once here, while Unity defers it to its next update.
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
