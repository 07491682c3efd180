/*
 * Draws editor gizmos for the depot currently selected in the city. It shows a yellow label with
 * the depot's line load against capacity, then the depot's path network in red through the base
 * class's DrawPathNetwork overload. Nothing is drawn until the game has loaded and the tile
 * collection exists.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.Debug;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using UPool;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines.Debug
{
    public class TransportLinePathNetworkDebug : PathNetworkDebug
    {
        public override void OnDrawGizmos()
        {
            if (!CityManager.GameLoadedAndInitialized || City.Instance.TileCollection == null)
                return;
            var selectedEntity = City.Instance.SelectionManager.SelectedEntity;
            // The extra null test rejects a destroyed depot, since Unity objects compare equal to
            // null once destroyed even when the pattern match succeeds.
            if (selectedEntity is Depot depot && depot != null)
            {
                DrawPathNetwork(depot);
            }
        }

        private void DrawPathNetwork(Depot depot)
        {
            DebugSystem.DrawLabel(depot.transform.position, $"Load: {depot.TransportLine.CurrentLoad} / {depot.TransportLine.MaxCapacity}", Color.yellow);
            var pathNetwork = depot.PathNetwork;
            DrawPathNetwork(pathNetwork, Color.red);
        }
    }
}
