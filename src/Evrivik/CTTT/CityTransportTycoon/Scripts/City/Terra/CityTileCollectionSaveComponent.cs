/*
 * Saves and restores the city's road and rail path networks as a JSON save entry for the
 * WorldInfrastructure save type. Loading turns the JSON into CityTileCollectionSaveData and hands
 * each network's part to the City singleton's PathManager. Saving walks each live network and
 * writes its node table and link lists back into that same save object. Both directions go through
 * the City singleton, so it and its PathManager must exist before either runs.
 */
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra
{
    public class CityTileCollectionSaveComponent : BaseSaveComponent
    {
        public override string SaveFileName => "World-Infrastructure.gd";

        public override IComparable SaveType
        {
            get
            {
                return Evrivik.CTTT.CityTransportTycoon.Scripts.Enums.SaveType.WorldInfrastructure;
            }
        }

        public override LoadType LoadType => LoadType.JSON;

        protected override Type SaveFileType => typeof(CityTileCollectionSaveData);

        public override bool LoadFromJSON(string jsonString)
        {
            SaveData = ConvertJsonToObject<CityTileCollectionSaveData>(jsonString);

            // A failed conversion stops here before either network is touched, so a bad string
            // leaves both networks as they were.
            if (SaveData == null) return false;

            var typedSaveData = (CityTileCollectionSaveData)SaveData;

            // Road data is loaded before rail data, and both come from the same save object.
            BaseSingleton<City>.Instance.PathManager.RoadNetwork.Load(typedSaveData.PathData.RoadNetwork);

            BaseSingleton<City>.Instance.PathManager.RailNetwork.Load(typedSaveData.PathData.RailNetwork);

            return SaveData != null;
        }

        public override void LoadFromService(Action callback)
        {
            throw new NotImplementedException();
        }

        public override void UpdateSaveData()
        {
            base.UpdateSaveData();

            // The base update runs first; when nothing has been loaded, SaveData is neither cast
            // nor written to.
            if (!IsLoaded) return;

            var typedSaveData = (CityTileCollectionSaveData)SaveData;

            typedSaveData.PathData.RoadNetwork = SerializeNetwork(BaseSingleton<City>.Instance.PathManager.RoadNetwork);

            typedSaveData.PathData.RailNetwork = SerializeNetwork(BaseSingleton<City>.Instance.PathManager.RailNetwork);
        }

        private PathNetworkSaveData SerializeNetwork(PathNetwork network)
        {
            var networkSaveData = new PathNetworkSaveData();

            // Each node's position keys both the node table and a new list that holds that node's
            // links, so a network with no nodes yields empty tables.
            foreach (var node in network.GetNodes())
            {
                networkSaveData.Nodes.Add(node.NodePosition, node);
                var links = network.GetLinks(node);
                networkSaveData.Network.Add(node.NodePosition, new List<PathLink>());
                networkSaveData.Network[node.NodePosition].AddRange(links);

            }

            return networkSaveData;
        }
    }
}
