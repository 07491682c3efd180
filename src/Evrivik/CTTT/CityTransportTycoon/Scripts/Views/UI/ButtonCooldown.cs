/*
 * Puts a button into a timed cooldown. While the cooldown runs, the button is not interactable,
 * its label is hidden and a timer label counts down in localized day, hour, minute and second
 * units. A cooldown starts either from SetupCooldown with an activation time still in the future,
 * or from a press, which sets the activation time Cooldown seconds ahead. SetCooldown starts two
 * coroutines that share activationAllowedTime: a reactivation wait run through CoroutineRunner and
 * a label update run on this component. When the wait ends, it stops the label update, restores
 * the button and invokes IsReady.
 */
using System;
using System.Collections;
using System.Text;
using Evrivik.Core.L10N;
using Evrivik.Core.Time;
using Evrivik.Core.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
    public class ButtonCooldown : MonoBehaviour
    {
        #region Constants
        private const string DAYS_LOCALIZATION_TOKEN = "generic__day";
        private const string HOURS_LOCALIZATION_TOKEN = "generic__hour";
        private const string MINUTES_LOCALIZATION_TOKEN = "generic__minute";
        private const string SECONDS_LOCALIZATION_TOKEN = "generic__second";
        private const string TIME_UNIT_TYPE_SEPARATOR_TOKEN = "generic__separator";
        private const string CLOCK_INACTIVE_DISPLAY = "";
        public const string TIMESTAMP_PLAYER_PREF_KEY = "BetaButtonCooldownTimeStamp";
        /// <summary>
        /// Step subtracted from the displayed remaining time on each label update.
        /// </summary>
        private static readonly TimeSpan ONE_SECOND = new TimeSpan(0, 0, 1);
        #endregion

        #region Inspector
        [Header("References")]
        [SerializeField]
        private GameObject timerContainer = null;
        [SerializeField]
        private Text timerLabel = null;
        [SerializeField]
        private Button cooldownedButton = null;
        [SerializeField]
        private GameObject cooldownButtonLabel = null;

        [Header("Settings")]
        [SerializeField]
        private int maxTimeUnitsTypesToShow = 2;
        [SerializeField]
        private string cooldownFinishedLocMessage = string.Empty;
        #endregion

        #region Public Properties
        public Action IsReady { get; set; }
        /// <summary>
        /// Cooldown length in seconds, applied on each press.
        /// </summary>
        public int Cooldown { get; set; }
        #endregion

        #region Private properties
        private IEnumerator updateLabelCR;
        private IEnumerator reactivationCR;
        private DateTime activationAllowedTime;
        private string playerPrefsKey;
        #endregion

        #region Public
        /// <summary>
        /// Stores the cooldown and the time the button may be used again; an activation time not
        /// after TimeManager's current time leaves the button as it is.
        /// </summary>
        public void SetupCooldown(DateTime activationTime, int cooldown)
        {
            Cooldown = cooldown;
            activationAllowedTime = activationTime;
            if (activationAllowedTime > TimeManager.Instance.CurrentTime)
            {
                SetCooldown();
            }

        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// The reactivation wait runs on CoroutineRunner rather than on this component, so it is
        /// stopped here explicitly; reactivationCR is null once the wait has finished.
        /// </summary>
        private void OnDestroy()
        {
            if (reactivationCR != null)
            {
                CoroutineRunner.StopCoroutine(reactivationCR);
            }
        }

        /// <summary>
        /// The label coroutine starts on each enable and computes the remaining time from
        /// activationAllowedTime at that moment.
        /// </summary>
        private void OnEnable()
        {
            cooldownedButton.onClick.AddListener(OnButtonPressed);
            updateLabelCR = UpdateTimerLabel();
            StartCoroutine(updateLabelCR);
        }

        private void OnDisable()
        {
            cooldownedButton.onClick.RemoveListener(OnButtonPressed);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reads the clock once, then subtracts one second after each one-second wait instead of
        /// reading the clock again; it loops until stopped.
        /// </summary>
        private IEnumerator UpdateTimerLabel()
        {
            TimeSpan remainingTime = activationAllowedTime - TimeManager.Instance.CurrentTime;
            while (true)
            {
                timerLabel.text = CreateLocalizedTimeString(remainingTime);
                yield return new WaitForSeconds(1);
                remainingTime -= ONE_SECOND;
            }
        }

        /// <summary>
        /// Appends each unit whose value is above zero, in day, hour, minute, second order, with
        /// the separator between units, until maxTimeUnitsTypesToShow units are shown. Zero units
        /// are skipped without counting, so 2 hours 0 minutes 15 seconds gives the hours then the
        /// seconds. A zero or negative span has no positive unit and yields an empty string.
        /// </summary>
        private string CreateLocalizedTimeString(TimeSpan time)
        {
            int numberOfUnitsDisplayed = 0;
            StringBuilder builder = new StringBuilder();
            Localization localization = Localization.Instance;
            string separatorToken = localization.GetLocalizedString(TIME_UNIT_TYPE_SEPARATOR_TOKEN);
            if (time.Days > 0)
            {
                builder.Append(time.Days);
                builder.Append(localization.GetLocalizedString(DAYS_LOCALIZATION_TOKEN));
                ++numberOfUnitsDisplayed;
            }

            if (time.Hours > 0
                && numberOfUnitsDisplayed < maxTimeUnitsTypesToShow)
            {

                if (numberOfUnitsDisplayed > 0)
                {
                    builder.Append(separatorToken);
                }
                builder.Append(time.Hours);
                builder.Append(localization.GetLocalizedString(HOURS_LOCALIZATION_TOKEN));
                ++numberOfUnitsDisplayed;
            }

            if (time.Minutes > 0
                && numberOfUnitsDisplayed < maxTimeUnitsTypesToShow)
            {
                if (numberOfUnitsDisplayed > 0)
                {
                    builder.Append(separatorToken);
                }
                builder.Append(time.Minutes);
                builder.Append(localization.GetLocalizedString(MINUTES_LOCALIZATION_TOKEN));
                ++numberOfUnitsDisplayed;
            }

            if (time.Seconds > 0
                && numberOfUnitsDisplayed < maxTimeUnitsTypesToShow)
            {

                if (numberOfUnitsDisplayed > 0)
                {
                    builder.Append(separatorToken);
                }
                builder.Append(time.Seconds);
                builder.Append(localization.GetLocalizedString(SECONDS_LOCALIZATION_TOKEN));
                ++numberOfUnitsDisplayed;
            }

            if (numberOfUnitsDisplayed == 0)
            {
                builder.Append(string.Empty);
            }

            return builder.ToString();
        }

        private void OnButtonPressed()
        {
            // Example: with Cooldown 90, the button becomes usable 90 seconds after the press.
            activationAllowedTime = TimeManager.Instance.CurrentTime + new TimeSpan(0, 0, Cooldown);
            SetCooldown();
        }


        private void SetCooldown()
        {
            cooldownedButton.interactable = false;
            cooldownButtonLabel.gameObject.SetActive(false);
            timerContainer.SetActive(true);
            reactivationCR = WaitForReactivation();
            CoroutineRunner.RunCoroutine(reactivationCR);
            // The label coroutine is restarted so that it recomputes the remaining time from the
            // new activationAllowedTime.
            if (updateLabelCR != null)
            {
                StopCoroutine(updateLabelCR);
            }
            updateLabelCR = UpdateTimerLabel();
            StartCoroutine(updateLabelCR);

        }
        private IEnumerator WaitForReactivation()
        {
            TimeSpan remainingTime = activationAllowedTime - TimeManager.Instance.CurrentTime;
            // Waits out the whole remaining span in a single yield.
            yield return new WaitForSeconds((float)remainingTime.TotalSeconds);
            if (updateLabelCR != null)
            {
                StopCoroutine(updateLabelCR);
            }
            //show a message or hide the container if needed
            if (!string.IsNullOrEmpty(cooldownFinishedLocMessage))
            {
                timerLabel.text = Localization.Instance.GetLocalizedString(cooldownFinishedLocMessage);
            }
            else
            {
                timerContainer.SetActive(false);
            }
            cooldownedButton.interactable = true;
            cooldownButtonLabel.gameObject.SetActive(true);
            IsReady.SafeInvoke();
            // Cleared so that OnDestroy does not try to stop a finished coroutine.
            reactivationCR = null;
        }
        #endregion
    }
}
