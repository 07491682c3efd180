/*
 * Holds the city's square grid of infrastructure tiles and converts it for saving with TinyJSON,
 * which stores only size and packedTiles. BeforeEncode flattens the grid into longs, using -1 for
 * an empty tile. AfterDecode rebuilds the grid from them and then drops the packed array.
 */
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Infrastructure
{
    public class InfrastructureData
    {
        [Include] private int size;
        [Include] private long[] packedTiles;

        [Exclude] private InfrastructureTileData[,] tiles;

        /// <summary>
        /// Leaves the grid null until AfterDecode builds it.
        /// </summary>
        public InfrastructureData()
        {
        }

        public InfrastructureData(int citySize)
        {
            size = citySize;
            tiles = new InfrastructureTileData[citySize, citySize];
        }

        public InfrastructureTileData this[int x, int y]
        {
            get { return tiles[x, y]; }
            set { tiles[x, y] = value; }
        }

        public void BeforeEncode()
        {
            packedTiles = new long[size * size];
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    // Tile (x, y) goes to index x * size + y. For size 4, tile (1, 2) goes to 6,
                    // and AfterDecode maps it back with 6 / 4 = 1 and 6 % 4 = 2.
                    packedTiles[x * size + y] = tiles[x, y] == null ? -1 : tiles[x, y].Pack();
                }
            }
        }

        public void AfterDecode()
        {
            tiles = new InfrastructureTileData[size, size];
            // A missing packed array leaves every tile null.
            for (int i = 0; packedTiles != null && i < packedTiles.Length; i++)
            {
                tiles[i / size, i % size] = packedTiles[i] < 0 ? null : InfrastructureTileData.Unpack(packedTiles[i]);
            }
            packedTiles = null;
        }
    }
}
