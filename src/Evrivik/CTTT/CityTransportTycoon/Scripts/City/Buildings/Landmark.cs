/*
 * A city entity whose collider is turned off when it is set up and is turned on only while the
 * entity is selected. Its highlight uses the landmark color from the loaded color codes, and the
 * two typed properties cast the base data fields to the landmark data types.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings
{
    public class Landmark : CityEntity
    {
        public Landmark() : base() {}

        /// <summary>
        /// An explicit cast, so it throws if this entity was given static data of another type.
        /// </summary>
        public LandmarkData StaticData
        {
            get { return (LandmarkData) staticData; }
        }

        public LandmarkSaveData SaveData
        {
            get { return (LandmarkSaveData) saveData; }
        }

        public override Color GetSelectionColor()
        {
            return ColorCodes.LoadedData.Landmark;
        }

        protected override void InitCollider()
        {
            base.InitCollider ();
            // It is disabled right after the base sets it up, and SetSelected turns it back on.
            entityCollider.enabled = false;
        }

        public override void SetSelected(bool selected)
        {
            // The collider state changes before the base selection logic runs, so that logic
            // already sees the collider on or off.
            entityCollider.enabled = selected;
            base.SetSelected(selected);
        }
    }
}
