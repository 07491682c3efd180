using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure.Rules
{
    /// <summary>
    /// A rule that recognises a tile's infrastructure pattern and turns it into its connection shape.
    /// </summary>
    public interface IRule
    {
        bool IsActive(CityTile tileToCheck);

        void Execute(CityTile tileToApplyTo);
    }
}
