using Evrivik.Core.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Evrivik.Core.Services
{
    /// <summary>
    /// A button that expands into a row of sub-buttons; a sub-button press that the validator accepts is raised with the sub-button's object.
    /// </summary>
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

        public Button.ButtonClickedEvent onClick => GetComponent<Button>().onClick;

        public SubClickEvent OnSubClick => onSubClick;

        /// <summary>
        /// Asked with the pressed sub-button's object; none accepts every press.
        /// </summary>
        public IValidator Validator { get; set; }

        private void Awake()
        {
            foreach (Button subButton in subButtons)
            {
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
            if (Validator == null || Validator.IsValid(subButton))
            {
                onSubClick.Invoke(subButton);
            }
        }
    }
}
