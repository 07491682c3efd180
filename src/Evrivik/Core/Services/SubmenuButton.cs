/*
 * Pairs a Button with a submenu that starts hidden and is shown or hidden by Expand and Collapse.
 * Presses on its sub buttons are forwarded through OnSubClick with the pressed object, once the
 * optional Validator approves them.
 */
using Evrivik.Core.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Evrivik.Core.Services
{
    [RequireComponent(typeof(Button))]
    public class SubmenuButton : MonoBehaviour
    {
        public class SubClickEvent : UnityEvent<GameObject>
        {
        }

        [SerializeField]
        private GameObject submenu;

        [SerializeField]
        private Button[] subButtons;

        private readonly SubClickEvent onSubClick = new SubClickEvent();

        /// <summary>
        /// Looks up the Button on every access; RequireComponent ensures one is present.
        /// </summary>
        public Button.ButtonClickedEvent onClick => GetComponent<Button>().onClick;

        public SubClickEvent OnSubClick => onSubClick;

        public IValidator Validator { get; set; }

        private void Awake()
        {
            foreach (Button subButton in subButtons)
            {
                // The foreach variable is captured per iteration, so each listener passes its own
                // button.
                subButton.onClick.AddListener(() => OnSubButtonPressed(subButton.gameObject));
            }

            Collapse();
        }

        public void Expand()
        {
            submenu.SetActive(true);
        }

        public void Collapse()
        {
            submenu.SetActive(false);
        }

        private void OnSubButtonPressed(GameObject subButton)
        {
            // With no validator set, every sub press is passed on.
            if (Validator == null || Validator.IsValid(subButton))
            {
                onSubClick.Invoke(subButton);
            }
        }
    }
}
