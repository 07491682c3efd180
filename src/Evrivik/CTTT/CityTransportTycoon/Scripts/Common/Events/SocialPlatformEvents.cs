/*
 * Event identifiers for Facebook connection, disconnection and a received profile picture.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum SocialPlatformEvents
    {
        FacebookConnected,
        FacebookDisconnected,
        FacebookPicReceived
    }
}
