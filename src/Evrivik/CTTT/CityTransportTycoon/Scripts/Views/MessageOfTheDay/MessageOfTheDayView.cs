/*
 * Shows a queue of message-of-the-day items one at a time. UpdateView takes the queue and scales
 * the view up. When that tween ends, the first message is dequeued and shown. Pressing OK or X
 * either closes the game or records the don't-show-again toggle, scales the view down, and then
 * shows the next message. Once the queue is empty, the view closes itself. Button listeners exist
 * only while the view is enabled.
 */
using DG.Tweening;
using Evrivik.Core;
using System;
using System.Collections.Generic;
using TinyJSON;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MessageOfTheDay
{
    public class MessageOfTheDayView : BaseView 
    {
        private const string LAST_VIEWED_MOTD_DATE = "LastViewedMotdDate";
        private const string SHOW_MOTD_AGAIN = "ShowMotDAgain";

        [SerializeField] private Text title;
        [SerializeField] private Text bodyText;
        [SerializeField] private Text okButtonText;

        [SerializeField] private Button okButton;
        [SerializeField] private Button xButton;

        [SerializeField] private Toggle dontShowToggle;

        /// <summary>
        /// The same delay is applied before both the show and the hide scaling.
        /// </summary>
        [SerializeField] private float delay = 0f;
		
		private readonly Vector3 hide = Vector3.zero;
        private readonly Vector3 show = Vector3.one;
        
        [Header("Scaling options")]
        [SerializeField] private float scaleDuration = 0.1f;
        [SerializeField] private Ease ease = Ease.Linear;
        
        private Queue<MessageOfTheDayItem> messageQueue;
		private MessageOfTheDayItem currentMessage;

		private Tween scaler;

        #region Mono

        [System.Diagnostics.Conditional("DEV")]
        private void Start() 
        {
        }

        private void OnEnable() 
        {
            okButton.onClick.AddListener(OnOkButtonClicked);
            xButton.onClick.AddListener(OnXButtonClicked);
        }

        private void OnDisable() 
        {
            okButton.onClick.RemoveListener(OnOkButtonClicked);
            xButton.onClick.RemoveListener(OnXButtonClicked);
        }
        #endregion

		public override void UpdateView(object messages)
        {
			// The data must be a Queue of MessageOfTheDayItem. Anything else leaves messageQueue
			// null, and HasMessages then throws.
			messageQueue = messages as Queue<MessageOfTheDayItem>;
			if (HasMessages)
			{
                // display ui
				ScaleToShow(ProcessMessageQueue);
            }
        }

		#region Callbacks

        private void OnOkButtonClicked()
        {
            // The URL is opened before the close action, so a CloseApp message still opens its
            // link first.
            if (currentMessage.HasUrl)
            {
                Application.OpenURL(currentMessage.ActionButtonUrl);
            }
            PerformCloseButtonAction();
        }

        private void OnXButtonClicked()
        {
            PerformCloseButtonAction();
        }

		private void PerformCloseButtonAction()
		{
            // Any action other than CloseApp, including unknown values, closes just this message.
            switch (currentMessage.Action)
			{
                #region Close the app 
				case MessageOfTheDayItem.MessageAction.CloseApp:
                    GameManager.CloseGame(string.Empty, string.Empty);
                    break;
                #endregion

                #region Close the message
				case MessageOfTheDayItem.MessageAction.CloseMessage:
				default:
					HideMessageView();
                    break;
                #endregion
            }
        }
        #endregion

		#region Hide MOTD Panel

		private void HideMessageView()
        {
            // A ticked toggle stores "don't show again" for this message before the view shrinks.
            currentMessage.SetShowAgainFlag(dontShowToggle.isOn);
            ScaleToHide(() =>
            {
                // display next message
                ProcessMessageQueue();
            });
        }
        #endregion

        #region Scale UI

        private void ScaleToShow(System.Action onKill = null)
        {
			// DOTween runs OnKill both when the tween finishes with auto-kill on and when it is
			// killed early, so the callback fires in either case.
			transform.DOScale(show, scaleDuration).SetEase(ease).SetDelay(delay).OnKill(() => 
			{
				if (onKill != null)
				{
					onKill();
				}
			});
        }
        
        private void ScaleToHide(System.Action onKill = null)
        {
			transform.DOScale(hide, scaleDuration).SetEase(ease).SetDelay(delay).OnKill(() => 
			{
				if (onKill != null)
				{
					onKill();
				}
			});
        }
        #endregion

		#region Message queue
		
		/// <summary>
		/// On the first call the view is already at full scale, so ScaleToShow causes no visible
		/// change. After a hide, it grows the view back out from zero for the next message.
		/// </summary>
		private void ProcessMessageQueue()
        {
            if (HasMessages)
            {
                ShowMessage(messageQueue.Dequeue());
                ScaleToShow();
            }
            else
            {
                // Clears the queue reference before closing, so the finished queue is not kept.
                messageQueue = null;
                CloseView();
            }
        }

        private bool HasMessages
		{
            // Throws if messageQueue is null.
            get { return messageQueue.Count > 0; } 
        }
        
        private void ShowMessage(MessageOfTheDayItem message)
        {
            currentMessage = message;

            title.text = currentMessage.Title;
            bodyText.text = currentMessage.Message;
            okButtonText.text = currentMessage.ActionButtonText;
            xButton.gameObject.SetActive(currentMessage.CloseButtonEnable);
            dontShowToggle.gameObject.SetActive(currentMessage.DontShowAgainEnable);
			// Resets the toggle for each message, so a tick given to one message does not carry
			// over to the next.
			dontShowToggle.isOn = false;
        }
        #endregion
    }
}
