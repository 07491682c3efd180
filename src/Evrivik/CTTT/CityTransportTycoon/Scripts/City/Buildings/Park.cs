/*
 * A city entity whose collider starts disabled after the base sets it up and follows the selection
 * state from then on. Its highlight uses the park color from the loaded color codes, and the typed
 * properties cast the base data fields to the park data types.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings
{
    public class Park : CityEntity
    {
        public Park() : base() {}

        public ParkData StaticData
        {
            get { return (ParkData) staticData; }
        }

        /// <summary>
        /// An explicit cast, so it throws if the save data belongs to another entity type.
        /// </summary>
        public ParkSaveData SaveData
        {
            get { return (ParkSaveData) saveData; }
        }

        public override Color GetSelectionColor()
        {
            return ColorCodes.LoadedData.Park;
        }

        protected override void InitCollider()
        {
            base.InitCollider ();
            // The collider stays off until SetSelected(true) turns it on.
            entityCollider.enabled = false;
        }

        public override void SetSelected(bool selected)
        {
            // This runs before base.SetSelected so the collider is already in its new state during
            // the base call.
            entityCollider.enabled = selected;
            base.SetSelected(selected);
        }
    }
}
