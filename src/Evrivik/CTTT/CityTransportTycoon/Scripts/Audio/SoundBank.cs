/*
 * Holds the game's audio clips as one ScriptableObject asset, grouped by purpose. It exposes a
 * single lazily found or loaded instance that the audio components here read their clips from.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
	/// <summary>
	/// Clips are public fields set in the inspector; one left unassigned reaches callers as null.
	/// </summary>
	public class SoundBank : ScriptableObject
	{
		[Header("Music")]
		public AudioClip BackgroundMusic;

		[Header("Ambient")]
		public AudioClip WorldAmbience;

		[Header("SFX 3D")]
		public AudioClip CarHorn;
		public AudioClip BuildingConstructionInProgress;
		public AudioClip BuildingConstructionCompleted;

		[Header("Global SFX")]
		public AudioClip Error;
		public AudioClip Negation;
		public AudioClip LevelUp;
		public AudioClip AcquireXP;
		public AudioClip NeedsMetpartial;
		public AudioClip NeedsMetFull;
		public AudioClip CoinsCollectShort;
		public AudioClip CoinsCollectLong;
		public AudioClip CreditsCollect;
		
		[Header("Gameplay SFX")]
		public AudioClip BuildingLifted;
		public AudioClip BuildingDropped;
		public AudioClip BuildingRotated;
		public AudioClip BuildingBuilt;
		public AudioClip BuildingDestroyed;
		public AudioClip DepotSelected;
		public AudioClip DepotError;
		public AudioClip ResidentialSelected;
		public AudioClip CommercialSelected;
		public AudioClip IndustrialSelected;
		public AudioClip ParkSelected;
		public AudioClip TransportLineDrawing;
		public AudioClip TransportLineErasing;
		public AudioClip RoadPlaced;
		public AudioClip RoadRemoved;

		[Header("UI SFX")]
		public AudioClip ButtonClick;
		public AudioClip CategoryTabClick;
		public AudioClip XpBarFill;
		public AudioClip DragCard;
		public AudioClip CardSlide;
		public AudioClip CardUpgradeCeremony;
		public AudioClip CardUpgradeValueFill;
		public AudioClip PackOpeningCeremony;
		public AudioClip PackOpeningCardCollect;
		public AudioClip PackOpeningCardFlipCommon;
		public AudioClip PackOpeningCardFlipRare;
		public AudioClip PackOpeningCardFlipEpic;
		public AudioClip PackOpeningCardFlipLegendary;
		public AudioClip PopIn_01;
		public AudioClip MenuOpen;
		public AudioClip MenuClose;
		public AudioClip PopupOpen;
		public AudioClip PopupClose;

		[Header("Vehicle SFX")]
		public AudioClip VehicleAssignment_Bus;
		public AudioClip VehicleAssignment_Refrigerated;
		public AudioClip VehicleAssignment_BoxTruck;
		public AudioClip VehicleAssignment_Flatbed;
		public AudioClip VehicleAssignment_Suspension;

		[Header("Mission SFX")]
		public AudioClip MissionCompleteAccepted;
		public AudioClip MissionCompleteNotification;
		
		//Loaded in runtime
		private static SoundBank loadedSoundBank = null;
		/// <summary>
		/// Resolved on first access and cached. An already loaded SoundBank found by
		/// FindObjectOfType wins; otherwise the asset at Resources path Audio/Soundbank is loaded
		/// and a copy is instantiated, so runtime edits to the copy leave the asset untouched. If
		/// that asset is missing, Resources.Load returns null and Instantiate throws. Because Unity
		/// overloads == for destroyed objects, a destroyed cached bank is looked up again on the
		/// next access.
		/// </summary>
		public static SoundBank LoadedSoundBank
		{
			get
			{
				if(loadedSoundBank == null)
				{
					loadedSoundBank = FindObjectOfType<SoundBank>();
					if(loadedSoundBank == null)
					{
						loadedSoundBank = Instantiate(Resources.Load<SoundBank>("Audio/Soundbank"));
					}
				}
				return loadedSoundBank;
			}
		}
	}
}
