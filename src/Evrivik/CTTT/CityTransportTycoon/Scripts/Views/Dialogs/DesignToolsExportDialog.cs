/*
 * Holds a JSON string passed in through UpdateView and, on Send, opens a mailto link addressed to
 * the typed email, with the JSON as the message body, then closes the view.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs
{
    public class DesignToolsExportDialog : BaseView
    {
        #region Variables

        [SerializeField] private InputField emailInput;
        [SerializeField] private Button sendButton;

        private string json;

        #endregion

        #region Unit Methods
        private void Awake()
        {
            sendButton.onClick.AddListener(OnSendClicked);
        }
        #endregion

        #region Methods
        public override void UpdateView(object data)
        {
            // A non-string argument throws InvalidCastException, and a null argument leaves json
            // null.
            json = (string)data;
        }
        #endregion

        private void OnSendClicked()
        {
            // Only the body is percent-escaped. The address is inserted exactly as typed.
            Application.OpenURL(string.Format("mailto:{0}?subject=Settings&body={1}", emailInput.text, Uri.EscapeDataString(json)));
            CloseView();
        }
    }
}
