/*
 * Saves road and rail path networks whose runtime dictionaries are keyed by TileIndex, by
 * converting them into dictionaries keyed by six-digit strings. PathNetworkManagerSaveData holds
 * one PathNetworkSaveData per network and forwards the TinyJSON before-encode and after-decode
 * hooks to both. Before encoding, each tile key is written as its x and then its y, each padded to
 * three digits. After decoding, the strings are split back into tiles and the runtime dictionaries
 * are rebuilt. Network and Nodes carry [Exclude] and the private string-keyed copies carry
 * [Include], so only the string form goes into the JSON.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Paths
{
    using Evrivik.Core.SaveSystem;
    using TinyJSON;

    #region Class - PathNetworkManagerSaveData

    [System.Serializable]
    public class PathNetworkManagerSaveData : ISerializedData
    {
        public PathNetworkManagerSaveData()
        {
            RoadNetwork = new PathNetworkSaveData();
            RailNetwork = new PathNetworkSaveData();
        }

        [Include]
        public PathNetworkSaveData RoadNetwork { get; set; }

        [Include]
        public PathNetworkSaveData RailNetwork { get; set; }

        /// <summary>
        /// Without this hook, the string-keyed dictionaries would still hold whatever an earlier
        /// encode or decode left in them when TinyJSON writes them.
        /// </summary>
        [BeforeEncode]
        public void BeforeEncode()
        {
            RoadNetwork.BeforeEncode();
            RailNetwork.BeforeEncode();
        }

        /// <summary>
        /// Runs after TinyJSON has filled the string-keyed dictionaries, and each network rebuilds
        /// its TileIndex-keyed dictionaries from them.
        /// </summary>
        [AfterDecode]
        public void AfterDecode()
        {
            RoadNetwork.AfterDecode();
            RailNetwork.AfterDecode();
        }
    }

    #endregion

    #region Class - PathNetworkSaveData 

    [System.Serializable]
    public class PathNetworkSaveData : ISerializedData
    {
        /// <summary>
        /// All four dictionaries start empty, so both conversion methods can call Clear on them
        /// straight away.
        /// </summary>
        public PathNetworkSaveData()
        {
            Network = new System.Collections.Generic.Dictionary
                <Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileIndex,
                System.Collections.Generic.List<Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathLink>>();

            Nodes = new System.Collections.Generic.Dictionary
                <Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileIndex,
                Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathNode>();

            network = new System.Collections.Generic.Dictionary
                <string, System.Collections.Generic.List<Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathLink>>();

            nodes = new System.Collections.Generic.Dictionary
                <string, Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathNode>();

            pathNetworkStringBuilder = new System.Text.StringBuilder();
        }

        /// <summary>
        /// String-keyed copy of Network that goes into the JSON. It matches Network only right
        /// after BeforeEncode or right after decoding.
        /// </summary>
        [Include]
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List
           <Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathLink>> network;

        [Include]
        private System.Collections.Generic.Dictionary<string, Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathNode> nodes;

        [Exclude]
        public System.Collections.Generic.Dictionary<
            Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileIndex,
            System.Collections.Generic.List<Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathLink>> Network
        {
            get;
            set;
        }

        [Exclude]
        public System.Collections.Generic.Dictionary<
            Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileIndex,
            Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathNode> Nodes
        {
            get;
            set;
        }

        /// <summary>
        /// Buffer for building each key, reset to length zero before every key.
        /// </summary>
        private System.Text.StringBuilder pathNetworkStringBuilder;

        public void BeforeEncode()
        {
            this.pathNetworkStringBuilder = new System.Text.StringBuilder();

            // Clearing first means keys from an earlier encode are dropped, and Add cannot throw
            // on a key that is already present.
            this.network.Clear();

            foreach (System.Collections.Generic.KeyValuePair<Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileIndex,

                    System.Collections.Generic.List<Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathLink>> temp in this.Network)
            {
                this.pathNetworkStringBuilder.Length = 0;

                // Writes x and then y, each three digits wide. For example, tile (7, 42) becomes
                // "007042".
                this.PadAndAppendInt(this.pathNetworkStringBuilder, temp.Key.x);
                this.PadAndAppendInt(this.pathNetworkStringBuilder, temp.Key.y);

                // The PathLink list is stored by reference, so both dictionaries share the same
                // list objects.
                this.network.Add(this.pathNetworkStringBuilder.ToString(), temp.Value);
            }

            this.nodes.Clear();

            foreach (System.Collections.Generic.KeyValuePair<Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileIndex,

                    Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathNode> node in this.Nodes)
            {
                this.pathNetworkStringBuilder.Length = 0;

                this.PadAndAppendInt(this.pathNetworkStringBuilder, node.Key.x);
                this.PadAndAppendInt(this.pathNetworkStringBuilder, node.Key.y);

                this.nodes.Add(this.pathNetworkStringBuilder.ToString(), node.Value);
            }
        }

        public void AfterDecode()
        {
            // Cleared before refilling, so the decoded data fully replaces what the runtime
            // dictionary held.
            this.Network.Clear();

            foreach (System.Collections.Generic.KeyValuePair<string,

                    System.Collections.Generic.List<Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathLink>> temp in this.network)
            {
                // ParseTileData reverses the key format, so "007042" becomes x 7 and y 42 again.
                this.Network.Add(this.ParseTileData(temp.Key), temp.Value);
            }

            this.Nodes.Clear();

            foreach (System.Collections.Generic.KeyValuePair<string, Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths.PathNode> node in this.nodes)
            {
                this.Nodes.Add(this.ParseTileData(node.Key), node.Value);
            }
        }

        /// <summary>
        /// Left-pads with zeros to three digits: 5 becomes "005", 42 becomes "042" and 123 stays
        /// "123". Keys stay six characters only while both values are between 0 and 999.
        /// </summary>
        private void PadAndAppendInt(System.Text.StringBuilder builder, int value)
        {
            if (value < 100)
                builder.Append(0);

            if (value < 10)
                builder.Append(0);

            builder.Append(value);
        }

        /// <summary>
        /// Reads characters 0–2 as x and 3–5 as y, each through byte.Parse. Each part must
        /// therefore be a number from 0 to 255, or the call throws.
        /// </summary>
        private Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileIndex ParseTileData(string key)
        {
            Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileIndex tile;
            tile.x = byte.Parse(key.Substring(0, 3));
            tile.y = byte.Parse(key.Substring(3, 3));

            return tile;
        }
    }

    #endregion
}
