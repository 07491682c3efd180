/*
 * Connection state events, plus RequestReconnect for asking to connect again.
 */
using UnityEngine;

namespace Evrivik.Core.ConnectionMonitor
{
    public enum ConnectionEvent
    {
        ConnectionEstablished,
        ConnectionLost,
        ConnectionRegained,
				RequestReconnect
    }
}
