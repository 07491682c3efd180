/*
 * Keeps a UI Text showing the localized string for its configured id. Awake registers for
 * LocalizationEvent, caches the Text and applies the string once. Each LanguageChanged event
 * applies it again from the dictionary Localization has just rebuilt.
 */
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.Core.L10N;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.RCTM.L10N
{
    [RequireComponent(typeof(Text))]
    [DisallowMultipleComponent]
    public class LocalizedText : MonoBehaviour, IEventObserver
    {
        [SerializeField]
        [TextArea(1, 10)]
        protected string localizedStringId;
        public string LocalizedStringId
        {
            get { return localizedStringId; }
            set
            {
                // Null is ignored. A new id is not shown until the next ApplyTranslation, which
                // runs only in Awake or on a language change.
                if (value != null)
                {
                    localizedStringId = value;
                }
            }
        }

        Text textToTranslate;
        
        private void Awake()
        {
            EventRelay.Register(this, new[] { typeof(LocalizationEvent) });

            textToTranslate = gameObject.GetComponent<Text>();
            ApplyTranslation();
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is LocalizationEvent localEvent)
            {
                switch (localEvent)
                {
                  case LocalizationEvent.LanguageChanged:
                    {
                      ApplyTranslation();
                    } break;
                }
            }
            else
            {
                return;
            }
        }

        void ApplyTranslation()
        {
          // An empty id leaves the text as authored. An id with no entry in the dictionary blanks
          // the text, since the lookup returns an empty string.
          if (textToTranslate != null && !string.IsNullOrEmpty(localizedStringId))
          {
            textToTranslate.text = Localization.Instance.GetLocalizedString(localizedStringId);
          }
      }
    }
}
