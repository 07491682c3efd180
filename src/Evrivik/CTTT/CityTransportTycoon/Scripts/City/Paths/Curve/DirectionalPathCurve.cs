/*
 * A PathCurve that also stores an incoming and an outgoing DirectionType; the base constructor
 * samples the control points.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Curve
{
    public class DirectionalPathCurve : PathCurve
    {
        public DirectionalPathCurve(ControlPoints controlPoints, DirectionType incoming, DirectionType outgoing)
            : base(controlPoints)
        {
            Incoming = incoming;
            Outgoing = outgoing;
        }

        public DirectionType Incoming { get; set; }
        public DirectionType Outgoing { get; set; }
    }
}
