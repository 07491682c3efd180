using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem
{
    /// <summary>
    /// class that maps the TileInfrastructureId to the UVIndex
    /// </summary>
    public class InfrastructureToUVIndex : ScriptableObject
    {
        /// <summary>
        /// Inner class that help with data storage in the scriptable object
        /// </summary>
        [Serializable]
        private struct InfrastructureAndIndex
        {
            public TileInfrastructureId tileInfrastructureId;

            public int UVIndex;
        }

        /// <summary>
        /// shader variable that will define the UVIndex
        /// </summary>
        [SerializeField]
        private string indexShaderVariableName = "_AtlasIndex";

        /// <summary>
        /// The serialized list is the source of the runtime dictionary.
        /// </summary>
        [SerializeField]
        private List<InfrastructureAndIndex> InfrastructureAndIndexMapList = new List<InfrastructureAndIndex>();

        /// <summary>
        /// Runtime dictionary for fast access
        /// </summary>
        private Dictionary<TileInfrastructureId, int> InfrastructureAndIndexMap = new Dictionary<TileInfrastructureId, int>();

        /// <summary>
        /// public accessor to get the shader variable that stores the UVIndex
        /// </summary>
        public string IndexName => indexShaderVariableName;

        /// <summary>
        /// Public accessor getter to obtain the UVIndex associated to a TileInfrastructureId
        /// </summary>
        /// <param name="infraId">TileInfrastructureId of the index to return</param>
        /// <returns></returns>
        public float GetIndexForInfrastructureTileId(TileInfrastructureId infraId)
        {
            // This returns -1 when the list is empty, before any dictionary fill.
            if (InfrastructureAndIndexMapList.Count == 0)
            {
                Debug.LogError("InfrastructureIndex mapping is not setup.");
                return -1;
            }

            // The lookup dictionary is filled from the list on the first call only. List edits
            // made after that are not seen until the dictionary is empty again.
            if (InfrastructureAndIndexMap.Count == 0)
            {
                foreach (var entry in InfrastructureAndIndexMapList)
                {
                    // With duplicate ids, the later list entry wins.
                    InfrastructureAndIndexMap[entry.tileInfrastructureId] = entry.UVIndex;
                }
            }

            // An unknown id also gives -1, so callers cannot tell a missing id from an empty
            // mapping.
            if (InfrastructureAndIndexMap.ContainsKey(infraId))
                return InfrastructureAndIndexMap[infraId];

            Debug.LogError("InfrastructureIndex not found for " + infraId.ToString());
            return -1;
        }

        /// <summary>
        /// This counts list entries, so duplicate ids are counted more than once.
        /// </summary>
        public int Count => InfrastructureAndIndexMapList.Count;
    }
}
