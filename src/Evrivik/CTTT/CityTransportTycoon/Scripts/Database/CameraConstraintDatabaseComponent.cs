/*
 * Reads the CameraConstraint JSON as a string-keyed dictionary of CameraConstraints. It wraps the
 * dictionary in a CameraConstraintDatabaseFile and verifies it before calling InvokeLoadComplete.
 */
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class CameraConstraintDatabaseComponent : BaseDatabaseComponent
    {


        public CameraConstraintDatabaseComponent() : base(true) { }

        public override string Filename { get { return "CameraConstraint"; } }

        /// <summary>
        /// Valid only after LoadFromJSON has stored the file object, since it reads through Data.
        /// </summary>
        public Dictionary<string, CameraConstraints> TypedData { get { return (this.Data as CameraConstraintDatabaseFile).Data; } }

        public override LoadType LoadType { get { return LoadType.JSON; } }

        protected override Type DataType { get { return typeof(CameraConstraintDatabaseFile); } }

        public override bool LoadFromJSON(string jsonString)
        {
            this.Data = new CameraConstraintDatabaseFile
            {
                Data = ConvertJsonToObject<Dictionary<string, CameraConstraints>>(jsonString)
            };

            // Verification runs on the unwrapped dictionary, and only after that is
            // InvokeLoadComplete called.
            VerifyData<Dictionary<string, CameraConstraints>>(this.TypedData);
            InvokeLoadComplete();

            return IsLoaded;
        }
    }
}
