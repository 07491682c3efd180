/*
 * Saved sector layout: a list of sectors, each holding building ids as ints. The manager starts
 * with an empty list, but a new SectorSaveData leaves Buildings null until it is assigned.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Sector
{
    using Evrivik.Core.SaveSystem;
    using System.Collections.Generic;
    using TinyJSON;

    public class SectorManagerSaveData : ISerializedData
    {
        public SectorManagerSaveData()
        {
            Sectors = new List<SectorSaveData>();
        }

        [Include]
        public List<SectorSaveData> Sectors
        {
            get;
            set;
        }
    }

    public class SectorSaveData
    {
        public SectorSaveData()
        {
        }

        [Include]
        public List<int> Buildings
        {
            get;
            set;
        }
    }
}
