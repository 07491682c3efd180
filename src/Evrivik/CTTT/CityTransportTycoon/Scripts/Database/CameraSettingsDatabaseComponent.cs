/*
 * Loads general camera settings from a JSON array and keeps only the array's first element as the
 * component's data.
 */
using System;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class CameraSettingsDatabaseComponent : BaseDatabaseComponent
    {
        public CameraSettingsDatabaseComponent() : base(true) { }

        public override string Filename { get { return "CameraSettingsData"; } }

        public GeneralCameraSettings TypedData { get { return this.Data as GeneralCameraSettings; } }

        public override LoadType LoadType { get { return LoadType.JSON; } }

        protected override Type DataType { get { return typeof(GeneralCameraSettings); } }

        public override bool LoadFromJSON(string jsonString)
        {
            // The file holds an array, but only element 0 is used and any further entries are
            // ignored.
            GeneralCameraSettings[] data = ConvertJsonToObject<GeneralCameraSettings[]>(jsonString);
            // If parsing yields null, Data keeps whatever value it had before this call, and
            // verification runs on that value.
            if(data != null)
            {
                this.Data = data[0];
            }

            // Unlike the other components, Data holds GeneralCameraSettings directly, with no file
            // wrapper.
            VerifyData<GeneralCameraSettings>(this.TypedData);
            InvokeLoadComplete();

            return IsLoaded;
        }
    }
}
