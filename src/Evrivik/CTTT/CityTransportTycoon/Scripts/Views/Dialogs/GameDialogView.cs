/*
 * Shows a modal dialog whose content comes from a GameDialogData passed to UpdateView. Each
 * optional element (title, message, icons, cost, accept button) is shown when its value is set and
 * hidden when it is null or false. CloseDialog and AcceptDialog run the caller's callback with its
 * stored data and then remove the view from the ViewManager under viewId. Both do nothing until
 * UpdateView has stored a dialog, so UpdateView must run first. UpdateView also hooks the Android
 * back button to one of these two actions.
 */
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.L10N;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.Core.Singleton;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs
{
    public class GameDialogView : BaseView
    {
        /// <summary>
        /// Id under which the default dialog is added to the ViewManager; it is also the starting
        /// value of viewId.
        /// </summary>
        private const int DialogViewId = -2113874950;

        [SerializeField]
        private Text Title;

        [SerializeField]
        private Button CloseButton;

        [SerializeField]
        private Text Message;

        [SerializeField]
        private GameObject ButtonIconsGroup;

        [SerializeField]
        private Image Ticket;

        [SerializeField]
        private Image Coin;

        [SerializeField]
        private Text Cost;

        [SerializeField]
        private Button AcceptButton;

        private GameDialogData dialog;
        /// <summary>
        /// Id passed to RemoveView when the dialog closes. A GameDialogData with a viewId other
        /// than -1 replaces it, so a dialog added under another id removes itself under that id.
        /// </summary>
        protected int viewId = DialogViewId;

        /// <summary>
        /// Static so that other views, such as the heatmap HUD, can open the default dialog without
        /// holding a reference to it.
        /// </summary>
        public static void DisplayFeatureNotImplementedDialogue()
        {
            ViewManager.Instance.AddView(DialogViewId, GameDialogDescriptors.FeatureNotImplentedDescriptor);
        }

        /// <summary>
        /// Null data leaves the view as it was. Every serialized reference is null-checked, so a
        /// prefab that lacks an element still works.
        /// </summary>
        public override void UpdateView(object data)
        {
            if (data != null)
            {
                // Throws InvalidCastException if data is not a GameDialogData.
                dialog = (GameDialogData) data;

                // -1 is the marker for keeping the current viewId.
                if (dialog.viewId != -1)
                {
                    viewId = dialog.viewId;
                }

                if (Title != null)
                {
                    if (dialog.title != null)
                    {
                        Title.text = dialog.title;
                        Title.enabled = true;
                    }
                    else
                    {
                        Title.enabled = false;
                    }
                }

                if (CloseButton != null)
                {
                    // The back button closes a closable dialog and accepts one that has no close
                    // button, so pressing back always reaches a handler.
                    if (dialog.closeButtonEnabled)
                    {
                        AndroidInputMonitor.OnBackButtonPressed += CloseDialog;
                        CloseButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        AndroidInputMonitor.OnBackButtonPressed += AcceptDialog;
                        CloseButton.gameObject.SetActive(false);
                    }
                }

                if (Message != null)
                {
                    if (dialog.message != null)
                    {
                        Message.text = dialog.message;
                        Message.enabled = true;
                    }
                    else
                    {
                        Message.enabled = false;
                    }
                }

                if (Ticket != null)
                {
                    if (dialog.ticketIconEnabled)
                    {
                        Ticket.enabled = true;
                    }
                    else
                    {
                        Ticket.enabled = false;
                    }
                }

                if (Coin != null)
                {
                    if (dialog.coinIconEnabled)
                    {
                        Coin.enabled = true;
                    }
                    else
                    {
                        Coin.enabled = false;
                    }
                }

                // The icon group is visible when at least one icon is. For example, a coin-only
                // dialog activates the group with the Ticket image disabled.
                if (ButtonIconsGroup != null)
                {
                    ButtonIconsGroup.SetActive(dialog.ticketIconEnabled || dialog.coinIconEnabled);
                }

                if (Cost != null)
                {
                    if (dialog.cost != null)
                    {
                        Cost.text = dialog.cost;
                        Cost.gameObject.SetActive(true);
                    }
                    else
                    {
                        Cost.gameObject.SetActive(false);
                    }
                }

                if (AcceptButton != null)
                {
                    if (dialog.acceptButtonString != null)
                    {
                        // The label is the first Text component found in the accept button's
                        // children.
                        AcceptButton.GetComponentInChildren<Text>().text = dialog.acceptButtonString;
                        AcceptButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        AcceptButton.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// closeButtonEnabled is checked here as well, so the back-button path cannot dismiss a
        /// dialog that hides its close button. The callback runs before the view is removed.
        /// </summary>
        public void CloseDialog()
        {
            if (dialog != null && dialog.closeButtonEnabled)
            {
                if (dialog.closeButtonCallback != null)
                {
                    dialog.closeButtonCallback(dialog.closeButtonCallbackData);
                }
                ViewManager.Instance.RemoveView((int)viewId);
            }
        }

        /// <summary>
        /// With shouldDismissOnAcceptClicked false, the callback runs and the dialog stays on
        /// screen.
        /// </summary>
        public void AcceptDialog()
        {
            if (dialog != null)
            {
                if (dialog.acceptButtonCallback != null)
                {
                    dialog.acceptButtonCallback(dialog.acceptButtonCallbackData);                    
                }
                if (dialog.shouldDismissOnAcceptClicked)
                {
                    ViewManager.Instance.RemoveView((int)viewId);
                }
                
                
            }
        }

        public override void TransitionOut(ViewTransitionComplete onOutComplete)
        {
            base.TransitionOut(onOutComplete);
        }
    }

    /// <summary>
    /// Settings for one dialog. A null string hides the matching element. The defaults make the
    /// dialog closable, dismissed on accept, and keep the view's own id (-1).
    /// </summary>
    public class GameDialogData
    {
        public string message;
        public string title;
        public string cost;
        public bool coinIconEnabled;
        public bool ticketIconEnabled;
        public string acceptButtonString;
        public object acceptButtonCallbackData;
        public GameDialogCallback acceptButtonCallback;
        public object closeButtonCallbackData;
        public GameDialogCallback closeButtonCallback;
        public bool closeButtonEnabled = true;
        public bool shouldDismissOnAcceptClicked = true;
        public int viewId = -1;

        /// <summary>
        /// Message-only dialog: it has no title or cost, and its accept button stays hidden because
        /// acceptButtonString is null.
        /// </summary>
        public GameDialogData(string message)
        {
            this.message = message;
        }

        /// <summary>
        /// The accept button stays hidden until acceptButtonString is set, even though a callback
        /// is supplied.
        /// </summary>
        public GameDialogData(int viewId, GameDialogCallback acceptButtonCallback)
        {
            this.viewId = viewId;
            this.acceptButtonCallback = acceptButtonCallback;
        }
    }
}
