/*
 * Events for video services, with one value, PlayVideoFromHUD.
 */
using UnityEngine;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.VideoServices
{
    public enum VideoServiceEvents
    {
        PlayVideoFromHUD
    }
}
