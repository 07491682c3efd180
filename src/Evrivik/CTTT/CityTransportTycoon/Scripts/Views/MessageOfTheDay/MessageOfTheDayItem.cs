/*
 * Holds one message-of-the-day entry. TinyJSON fills the included fields from a news item's JSON
 * body, and the caller then sets Timestamp and TitleKey. InitializeAndValidate must run before
 * Title, Message, ActionButtonText or ShowAgain are read. It localizes the keys and reads this
 * message's show-again flag from PlayerPrefs, and sets IsValid only when every step succeeds.
 * SetShowAgainFlag writes that flag back, using the key built during validation.
 */
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using PlayFab.ClientModels;
using System;
using TinyJSON;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MessageOfTheDay
{
	public class MessageOfTheDayItem
	{
        private const string MESSAGE_PREFIX = "MOTD_";
        private const string MESSAGE_UID_FORMAT = "MOTD_{0}";
        private const string DEFAULT_ACTION_BUTTON_KEY = "view__survey__default_action_button_key";
        /// <summary>
        /// These are the values stored in PlayerPrefs: 1 means show and 0 means hide. A key that
        /// was never written counts as show.
        /// </summary>
        private const int SHOW = 01;
        private const int HIDE = 00;

        public DateTime Timestamp;

        public string TitleKey;
        [Alias("MessageKey")]
        [Include]
        private string messageKey;
        [Alias("ActionButtonKey")]
        [Include]
        private string actionButtonKey;

        private string messageUid;

        private string title;
        private string message;
        private string actionButtonText;

        [Include]
        public bool CloseButtonEnable { get; private set; }
        [Include]
        public bool DontShowAgainEnable { get; private set; }
        [Include]
        public MessageAction Action { get; private set; }
        [Include]
        public string ActionButtonUrl { get; private set; }

		public string Title { get { return title; } }
		public string Message { get { return message; } }
		public string ActionButtonText { get { return actionButtonText; } }

        public bool IsValid { get; private set; }
        public bool ShowAgain { get; private set; }
        public bool HasUrl { get { return !string.IsNullOrEmpty(ActionButtonUrl); } }

		public enum MessageAction
		{
			CloseMessage,
			CloseApp
		}

        public void SetShowAgainFlag(bool dontShowAgain)
		{
			// Storing 0 here makes the flag differ from SHOW, so the next validation sets
			// ShowAgain to false and the message is rejected. This relies on messageUid having
			// been set by GetShowAgainFlag.
			PlayerPrefs.SetInt(messageUid, dontShowAgain ? 0 : 1);
		}

		public void InitializeAndValidate()
		{
            IsValid = false;
			// Messages dated in the future are not valid yet.
			if (Timestamp > DateTime.UtcNow)
			{
				return;
			}

			if (!LocalizeString(TitleKey, out title))
			{
				return;
			}
			
			if (!LocalizeString(messageKey, out message))
			{
				return;
			}
			
			// An empty button key falls back to the default key, so a message without its own
			// button text still validates.
			if (string.IsNullOrEmpty(actionButtonKey))
			{
				actionButtonKey = DEFAULT_ACTION_BUTTON_KEY;
			}
			
			if (!LocalizeString(actionButtonKey, out actionButtonText))
			{
				return;
			}

			GetShowAgainFlag();
			if (!ShowAgain)
			{
				return;
			}

			IsValid = true;
		}

		/// <summary>
		/// Returns false, and leaves value empty, when the key is empty or when localization gives
		/// back an empty string.
		/// </summary>
		private bool LocalizeString(string key, out string value)
		{
			value = string.Empty;
			if (string.IsNullOrEmpty(key))
			{
				return false;
			}

			value = Localization.Instance.GetLocalizedString(key);
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}

			return true;
		}

		private void GetShowAgainFlag()
		{
			// The key is built from the timestamp's string form, so two messages with equal
			// timestamps share one show-again flag.
			messageUid = string.Format(MESSAGE_UID_FORMAT, Timestamp.ToString());
			ShowAgain = PlayerPrefs.GetInt(messageUid, SHOW) == SHOW;
		}
	}
}
