/*
 * A city building that takes a color set based on its grid position, moves its population and
 * sector membership across an upgrade, and stops its upgrade timer on a relay event. Awake
 * registers for GameEvent and loads the color sets. SetupEntity creates a stopped timer with
 * FinishUpgrade as its callback, runs the base setup and then writes the surface colors.
 * FinishUpgrade stops the timer and any particle effect and then instantiates the visual found at
 * the current static data's asset path. OnDestroy unregisters the building and kills the timer.
 */
using System;
using System.Linq;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.Core.Time;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Particles;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings
{
    public class RCITBuilding : CityEntity, IEventObserver
    {
        // MaterialPropertyBlock properties
        private const string SURFACE1 = "_Surface1";
        private const string SURFACE2 = "_Surface2";
        private const string SURFACE3 = "_Surface3";

        public delegate void RCITBuildingNeedsMetHandler(RCITBuilding building);
        /// <summary>
        /// This event is static, so one subscription covers every building, and the handler is
        /// given the building itself.
        /// </summary>
        public static event RCITBuildingNeedsMetHandler OnNeedsMet;
        
        private Timer upgradeTimer;
        private ParticleObject upgradeParticle;
        private RCITBuildingColorSets colorSets;

        /// <summary>
        /// The same array goes to Register and Unregister, so the building leaves exactly the event
        /// types it joined.
        /// </summary>
        private readonly Type[] relayEventTypes = new Type[]
        { typeof(GameEvent) };

        #region Access Methods
        public RCITBuildingData StaticData
		{
			get { return (RCITBuildingData) staticData; }
		}

		public RCITBuildingSaveData SaveData
		{
			get { return (RCITBuildingSaveData) saveData; }
		}
        #endregion
        #region IEventObserver Implementation
        /// <summary>
        /// Only GameEvent.DoKillAsyncOperations does anything here. Other GameEvent values, and
        /// events of other types, are ignored.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is GameEvent) {
				switch ((GameEvent)gameEvent) {
				case GameEvent.DoKillAsyncOperations: {
                        KillTimer();
                        break;
                    }
				}
			}
		}
        #endregion
        protected override void Awake()
        {
            base.Awake ();
            EventRelay.Register( this, this.relayEventTypes );
            colorSets = RCITBuildingColorSets.LoadedData;
        }

        public override void OnDestroy()
        {
            // The building unregisters first so that no relay event can reach it while it is being
            // torn down.
            EventRelay.Unregister( this, this.relayEventTypes );
            KillTimer();
            base.OnDestroy();
        }

        public override void SetupEntity()
        {
            // The timer is created and then stopped at once. It exists but waits, and its callback
            // only fires if something restarts it.
            upgradeTimer = Timer.Start(20f, FinishUpgrade, 0, null);
			upgradeTimer.Stop();

            base.SetupEntity();

            // Colors are chosen after the base setup. The choice reads SaveData.GridPos and fills
            // matPropertyBlock.
            SetColor();
        }

        public override Color GetSelectionColor()
        {
            return ColorCodes.LoadedData.GetBuildingTypeColor(StaticData.BuildingType);
        }

        public override void UpgradeEntity()
        {
            // Population and sector membership are removed using the data from before the upgrade.
            // StaticData is read again after base.UpgradeEntity, so if the upgrade replaces it,
            // the new values are what get added back.
            CityManager.CityStats.DecreasePopulation(StaticData);
            City.Instance.SectorManager.RemoveFromSector(this);

            base.UpgradeEntity();

            CityManager.CityStats.IncreasePopulation(StaticData);
            City.Instance.SectorManager.AddToSector(this);
        }

        public void DebugUpgradeEntity()
        {
        }

        public void ForceNeedsMetEvent(bool forceChallengeSector)
        {
        }

        protected void InitColliders()
        {
            // The renderer list is rebuilt from all child renderers, so it includes the newly
            // attached visual.
            renderers = GetComponentsInChildren<Renderer>().ToList();
            InitCollider();
        }

        private void LoadUpgradedVisual()
        {
            GameObject upgradeObject = Resources.Load<GameObject>(StaticData.GetAssetPath());
            GameObject levelObject = Instantiate(upgradeObject);
            levelObject.transform.SetParent(transform);
            // The new visual is parented first and then zeroed, so it sits at the building's own
            // origin.
            levelObject.transform.localPosition = Vector3.zero;

            visualRoot = levelObject.transform;

            InitColliders();
        }

        private void FinishUpgrade()
        {
            // The timer and the particle are stopped before the null check, so they are cleaned up
            // even when the building itself is gone.
            if(upgradeTimer != null)
            {
                upgradeTimer.Stop();
            }
            
            if(upgradeParticle != null)
            {
                upgradeParticle.Stop(true);
                upgradeParticle = null;
            }

			// Unity overloads == so that a destroyed object compares equal to null. This catches
			// the callback arriving after the building was destroyed.
			if(this == null)
			{
                DebugTools.LogError("[RCITBuilding] Trying to finish upgrading a building that is null");
				return;
			}

            LoadUpgradedVisual();
        }

        private void KillTimer()
        {
            // The reference is cleared only when the timer is active. A stopped timer, such as the
            // one SetupEntity leaves, keeps its reference.
            if(upgradeTimer != null && upgradeTimer.IsActive)
			{
				upgradeTimer.Stop();
				upgradeTimer = null;
			}
        }

        private void SetColor()
        {
            RCITBuildingColorSet set = GetColorSet();
            
            matPropertyBlock.SetColor("_Surface1", set.Surface1);
			matPropertyBlock.SetColor("_Surface2", set.Surface2);
			matPropertyBlock.SetColor("_Surface3", set.Surface3);

            ApplyMaterialBlock(matPropertyBlock);
        }

        /// <summary>
        /// Gets the color set that should be applied to this RCITBuilding
        /// </summary>
        /// <returns>The near to be random color set for this building, based on position</returns>
        private RCITBuildingColorSet GetColorSet()
        {
            // The set is chosen by the building type. If the array is empty, the modulo in
            // GetPseudoRandomIndex divides by zero and throws.
            RCITBuildingColorSet[] setArray = colorSets.GetSet(StaticData.BuildingType);
            int setLength = setArray.Length;

            int index = GetPseudoRandomIndex(setLength);

            return setArray[index];
        }

        // Create a pseudo random color index by
        // multiplying the absolute grid coordinates
        private int GetPseudoRandomIndex(int setLength)
        {
            // The absolute values keep the product, and so the index, non-negative. For example,
            // GridPos (-3, 5) with 4 sets gives 3 * 5 = 15, and 15 % 4 = 3. Any building on row 0
            // or column 0 always gets index 0.
            int gridPosX = Mathf.Abs(SaveData.GridPos.x);
            int gridPosY = Mathf.Abs(SaveData.GridPos.y);

            int index = (gridPosX * gridPosY) % setLength;
            return index;
        }

		/// <summary>
		/// Unlike landmarks and parks, these buildings leave the collider in the state the base
		/// sets.
		/// </summary>
		protected override void InitCollider()
        {
            base.InitCollider();
        }
    }
}
