namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths
{
    /// <summary>
    /// This class is used in combination with the subclasses of the PathNetwork to do some special ops. For example we may want to mass refresh the links whenever people are moving and tiles get removed or added.
    /// </summary>
    public class PathNetworkManager
    {
        public RoadPathNetwork RoadNetwork { get; private set; }
        public RailPathNetwork RailNetwork { get; private set; }

        public PathNetworkManager()
        {
            RoadNetwork = new RoadPathNetwork();
            RailNetwork = new RailPathNetwork();
        }

        /// <summary>
        /// A tile goes to every network whose IsValid accepts it, so one tile can update both road
        /// and rail.
        /// </summary>
        public void UpdateNetwork(Terra.CityTile tile)
        {
            if (RoadNetwork.IsValid(tile))
            {
                RoadNetwork.UpdateNetwork(tile);
            }
            if (RailNetwork.IsValid(tile))
            {
                RailNetwork.UpdateNetwork(tile);
            }
        }

        /// <summary>
        /// Removal skips the IsValid check, so a tile is cleared from a network even after its type
        /// no longer matches it.
        /// </summary>
        public void RemoveFromNetwork(Terra.CityTile tile)
        {
            RoadNetwork.RemoveFromNetwork(tile);
            RailNetwork.RemoveFromNetwork(tile);
        }
    }
}
