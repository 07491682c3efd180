/*
 * A ScriptableObject holding one sprite for each mission action or target kind, assigned in the
 * inspector and exposed through read-only properties. LoadedData loads the asset at
 * "ScriptableObjects/MissionActionImages" from Resources on first access. It keeps an instantiated
 * copy in a static field, so every later read returns that same copy.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MissionUI
{
	public class MissionActionImages : ScriptableObject
	{
        /// <summary>
        /// One cached copy shared by every caller of LoadedData.
        /// </summary>
        private static MissionActionImages loadedData;

        #region Parameters        
        /// <summary>
        /// These fields are set only in the inspector. Any sprite left unassigned there comes back
        /// as null from its property.
        /// </summary>
        [SerializeField] private Sprite defaultSprite;
        [SerializeField] private Sprite collectFromBuilding;
        [SerializeField] private Sprite tap;
        [SerializeField] private Sprite gather;
        [SerializeField] private Sprite acquireCard;
        [SerializeField] private Sprite spend;
        [SerializeField] private Sprite openPack;
        [SerializeField] private Sprite fixVehicle;
        [SerializeField] private Sprite place;
        [SerializeField] private Sprite upgradeCard;
        [SerializeField] private Sprite visit;
        [SerializeField] private Sprite expand;
        [SerializeField] private Sprite send;
        [SerializeField] private Sprite reachNeeds;
        [SerializeField] private Sprite reachCompany;
        [SerializeField] private Sprite reachPlayerLevel;
        [SerializeField] private Sprite reachPollution;
        [SerializeField] private Sprite reachPopularity;
        [SerializeField] private Sprite reachPopulation;
        [SerializeField] private Sprite reachRevenue;
        [SerializeField] private Sprite reachSatisfaction;
        [SerializeField] private Sprite reachTransportLine;
        /// <summary>
        /// Space only adds a gap in the inspector before the capacity sprites and changes nothing
        /// at runtime.
        /// </summary>
        [Space]
        [SerializeField] private Sprite reachGoodsCapacity;
        [SerializeField] private Sprite reachCommutersCapacity;
        [SerializeField] private Sprite reachTouristCapacity;
        [SerializeField] private Sprite reachWasteCapacity;
        #endregion

        #region Properties
        public static MissionActionImages LoadedData
        {
            get
            {
                // Unity's overloaded equality treats a destroyed object as null, so a destroyed
                // copy is reloaded on the next access.
                if (loadedData == null)
                {
                    // Instantiate makes a runtime copy, so the loaded asset itself is never
                    // touched through LoadedData. If the asset is missing, Resources.Load returns
                    // null and Instantiate throws.
                    loadedData = Instantiate(Resources.Load<MissionActionImages>("ScriptableObjects/MissionActionImages"));
                }
                return loadedData;
            }
        }

        /// <summary>
        /// Getters only, so callers can read the sprites but never replace them.
        /// </summary>
        public Sprite DefaultSprite { get { return defaultSprite; } }
        public Sprite CollectFromBuilding { get { return collectFromBuilding; } }
        public Sprite Tap { get { return tap; } }
        public Sprite Gather { get { return gather; } }
        public Sprite AcquireCard { get { return acquireCard; } }
        public Sprite Spend { get { return spend; } }
        public Sprite OpenPack { get { return openPack; } }
        public Sprite FixVehicle { get { return fixVehicle; } }
        public Sprite Place { get { return place; } }
        public Sprite UpgradeCard { get { return upgradeCard; } }
        public Sprite Visit { get { return visit; } }
        public Sprite Expand { get { return expand; } }
        public Sprite Send { get { return send; } }
        public Sprite ReachNeeds { get { return reachNeeds; } }        
        public Sprite ReachCompany { get { return reachCompany; } }
        public Sprite ReachPlayerLevel { get { return reachPlayerLevel; } }
        public Sprite ReachPollution { get { return reachPollution; } }
        public Sprite ReachPopularity { get { return reachPopularity; } }
        public Sprite ReachPopulation { get { return reachPopulation; } }
        public Sprite ReachRevenue { get { return reachRevenue; } }
        public Sprite ReachSatisfaction { get { return reachSatisfaction; } }
        public Sprite ReachTransportLine { get { return reachTransportLine; } }
        public Sprite ReachGoodsCapacity { get { return reachGoodsCapacity; } }
        public Sprite ReachCommutersCapacity { get { return reachCommutersCapacity; } }
        public Sprite ReachTouristCapacity { get { return reachTouristCapacity; } }
        public Sprite ReachWasteCapacity { get { return reachWasteCapacity; } }
		#endregion        
    }
}
