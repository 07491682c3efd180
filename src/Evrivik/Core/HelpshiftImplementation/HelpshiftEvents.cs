/*
 * Helpshift actions: open the FAQ, a conversation or the web app.
 */
using System;
using UnityEngine;

namespace Evrivik.Core.HelpshiftImplementation
{
    [System.Serializable]
    public enum HelpshiftEvents
    {
        OpenFAQ,
        OpenConversation,
        OpenWebApp
    }
}
