/*
 * Declares an empty class that holds no state and defines no methods.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles
{
    public class RoadMovementController
    {
    }
}
