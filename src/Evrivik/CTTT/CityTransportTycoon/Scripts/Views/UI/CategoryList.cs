/*
 * Builds a column of pooled toggle buttons under this RectTransform, all joined to one
 * ToggleGroup. Initialize must run before AddButton or Clear, since it creates the pool, the stack
 * and the cached transform. Clear pops each active button and resets its text, group, state and
 * listeners before recycling it, so a reused button carries nothing from its last use. OnDestroy
 * destroys the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI {

    using UToggleGroup = UnityEngine.UI.ToggleGroup;

    [RequireComponent(typeof(RectTransform))]
    public class CategoryList : MonoBehaviour {

        private const int INITIAL_POOL_SIZE = 4;

        [Header("Prefabs")]
        [SerializeField] private PoolableButton buttonTemplate;

        [Header("Components")]
        [SerializeField] private UToggleGroup toggleGroup;

        private RectTransform rectT;

        private Stack<PoolableButton> activeButtons;

        private Pool<PoolableButton> buttonObjectPool;

        //==============================

        /// <summary>
        /// Please call this method before using this MenuAddon. Otherwise
        /// we won't be able to retrieve references of the child elements.
        /// </summary>
        public void Initialize() {
            rectT = GetComponent<RectTransform>();

            buttonObjectPool = new Pool<PoolableButton>(INITIAL_POOL_SIZE, buttonTemplate.gameObject, null, true);

            activeButtons = new Stack<PoolableButton>();
        }

        public PoolableButton AddButton(string text) {
            PoolableButton button = buttonObjectPool.Acquire();
            button.SetText(text);
            // Passing false keeps the template's local layout values instead of preserving its
            // world position.
            button.transform.SetParent(rectT, false);

            button.Toggle.group = toggleGroup;

            activeButtons.Push(button);
            return button;
        }

        public void Clear() {
            while(activeButtons.Count > 0) {
                var button = activeButtons.Pop();
                button.SetText(string.Empty);

                // The group is removed before the toggle is turned off, so a group that disallows
                // switching off cannot force it back on. Listeners still receive this change,
                // because they are removed only afterwards.
                button.Toggle.group = null;
                button.Toggle.isOn = false;

                button.Toggle.onValueChanged.RemoveAllListeners();

                button.Recycle();
            }
        }

        private void OnDestroy() {
            if (buttonObjectPool != null) {
                buttonObjectPool.Destroy(true);
                buttonObjectPool = null;
            }
        }
    }
}
