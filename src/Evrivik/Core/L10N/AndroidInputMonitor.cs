using System;
using Evrivik.Core.Utils;
using UnityEngine;

namespace Evrivik.Core.L10N
{
    /// <summary>
    /// Raises <see cref="OnBackButtonPressed"/> when the Android back button (Escape) is pressed.
    /// A press is handled once: the handlers subscribed at that moment are removed.
    /// </summary>
    public static class AndroidInputMonitor
    {
        private static Action onBackButtonPressed;

        public static event Action OnBackButtonPressed
        {
            add
            {
                onBackButtonPressed += value;
                UpdateRunner.Instance.Register(CheckBackButton);
            }
            remove
            {
                onBackButtonPressed -= value;
            }
        }

        private static void CheckBackButton()
        {
            if (onBackButtonPressed != null && Input.GetKeyDown(KeyCode.Escape))
            {
                Action handlers = onBackButtonPressed;
                onBackButtonPressed = null;
                handlers();
            }
        }
    }
}
