/*
 * Loads the transport vehicle table from the RCITVehicles JSON file into a dictionary keyed by
 * integer id. LoadFromJSON parses the text, wraps it in a TransportVehicleDatabaseFile, verifies
 * it, raises the load-complete notice and returns the base class's IsLoaded flag; TypedData
 * exposes the parsed dictionary afterwards.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database {

    public class TransportVehicleDatabaseComponent : BaseDatabaseComponent {

        public TransportVehicleDatabaseComponent() : base(true) { }

        public override string Filename {
            get { return DatabaseFilenames.RCITVehicles; }
        }

        public Dictionary<int, TransportVehicleData> TypedData {
            // Throws if read before LoadFromJSON assigns Data, since the as-cast then yields null.
            get { return (Data as TransportVehicleDatabaseFile).Data; }
        }

        public override LoadType LoadType {
            get { return LoadType.JSON; }
        }

        protected override Type DataType {
            get { return typeof(TransportVehicleData); }
        }

        public override bool LoadFromJSON(string jsonString) {
            Data = new TransportVehicleDatabaseFile { Data = ConvertJsonToObject<Dictionary<int, TransportVehicleData>>(jsonString) };
            VerifyData(TypedData);
            InvokeLoadComplete();
            return IsLoaded;
        }
    }
}
