/*
 * A serializable set of camera limits: zoom-in and zoom-out distances plus a minimum and maximum
 * pitch. Each field is tagged with TinyJSON's Include attribute for encoding and decoding.
 */
using System;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Camera
{

    [Serializable()]
    public struct CameraConstraints : Core.Database.IDatabaseData
    {
        [Include]
        public float zoomIn;
        [Include]
        public float zoomOut;
        [Include]
        public float minPitch;
        [Include]
        public float maxPitch;

        public CameraConstraints(float zoomIn, float zoomOut, float minPitch, float maxPitch)
        {
            this.zoomIn = zoomIn;
            this.zoomOut = zoomOut;
            this.minPitch = minPitch;
            this.maxPitch = maxPitch;
        }
    }
}
