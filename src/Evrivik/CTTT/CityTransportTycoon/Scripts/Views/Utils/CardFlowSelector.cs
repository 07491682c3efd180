/*
 * Decides whether a card can be played, viewed or upgraded, and carries out placing, depot vehicle
 * assignment and upgrading. CanPlayCard routes vehicle cards to CanAssignVehicle and other card
 * types to CanPlaceEntity, and both begin with CanShowCardDetails, so unlock and ownership are
 * checked first. With showError set, the first failing check shows its own warning or dialog and
 * the rest are skipped. The action methods change inventory, wallet and saved world state, then
 * announce the change through EventRelay.
 */
using System.Linq;
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Enums;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils
{
	public static class CardFlowSelector
	{
		private const string CARD_LOCKED_LOCKEY = "card__build__error__card_locked";
		private const string CARD_LOCKED_POPULATION_LOCKEY = "card__build__error__card_locked_population";
		private const string CARD_LOCKED_POPULARITY_LOCKEY = "card__build__error__card_locked_popularity";
		private const string CARD_LOCKED_COMPANY_VALUE_LOCKEY = "card__build__error__card_locked_company_value";
		
		
		/// <summary>
		/// Only vehicle cards use tempAmount; its default of -1 lets the inventory decide
		/// availability.
		/// </summary>
		public static bool CanPlayCard(CardData cardData, int tempAmount = -1, bool showError = true)
		{
			if (cardData.CardType == CardTypeEnum.Vehicle)
				return CanAssignVehicle(cardData, tempAmount, showError);
			else
				return CanPlaceEntity(cardData, showError);
		}


		/// <summary>
		/// Checks run in a fixed order: details, coins for PlacingCost, a card left in inventory,
		/// vehicles for depots, then the building limit. For example, with 10 entities in the city
		/// and a limit of 10, placement fails at the last check.
		/// </summary>
		private static bool CanPlaceEntity(CardData cardData, bool showError)
		{
			if (!CanShowCardDetails(cardData, showError))
				return false;

			if (!Player.Wallet.CheckCoinSolvency(cardData.PlacingCost))
			{
				if (showError)
					Player.Wallet.ShowNotEnoughCoins();

				return false;
			}

			if (!CardInventoryManager.Instance.IsCardAvailable(cardData.uid))
			{
				// The no-card dialog is held back until the tutorial is completed, but false is
				// still returned.
				if (showError && TutorialManager.Instance.IsTutorialCompleted)
				{
					var dialogData = GameDialogDescriptors.NoCardLeftDialog;
					dialogData.acceptButtonCallback = data => ViewManager.Instance.AddView(View.CardLibraryView, null);
					ViewManager.Instance.AddView(View.GameDialog, dialogData);
				}

				return false;
			}

			if (cardData.CardType == CardTypeEnum.Depot && !AnyVehicleAvailableForDepot(cardData))
			{
				if (showError)
					ViewManager.Instance.AddView(View.GameWarningMessageView, Localization.Instance.GetLocalizedString("card__build__error__depot_needs_vehicles"));

				return false;
			}

			

			var buildingCount = City.City.Instance.EntityCollection.GetEntities().Count;
			var buildingLimit = GameDatabase.Instance.GetCurrentBuildingLimit();
			
			if (buildingCount >= buildingLimit)
			{
				if (showError)
					ViewManager.Instance.AddView(View.GameWarningMessageView, Localization.Instance.GetLocalizedString("card__build__error__building_limit_reached"));

				return false;
			}

			return true;
		}
		
		
		private static bool CanAssignVehicle(CardData cardData, int tempAmount, bool showError)
		{
			if (!CanShowCardDetails(cardData, showError))
				return false;
			
			// A tempAmount of 0 always fails and -1 falls back to the inventory check; any other
			// value, such as 2, passes without consulting the inventory.
			if (tempAmount == 0 || (tempAmount == -1 && !CardInventoryManager.Instance.IsCardAvailable(cardData.uid)))
			{
				if (showError && TutorialManager.Instance.IsTutorialCompleted)
				{
					var dialogData = GameDialogDescriptors.NoCardLeftDialog;
					dialogData.acceptButtonCallback = data => ViewManager.Instance.AddView(View.CardLibraryView, null);
					ViewManager.Instance.AddView(View.GameDialog, dialogData);
				}

				return false;
			}

			return true;
		}

		
		
		
		/// <summary>
		/// Returns false silently for a null card. A locked card shows a warning chosen by its
		/// unlock condition, and an unowned card opens a dialog whose accept button opens the card
		/// library.
		/// </summary>
		public static bool CanShowCardDetails(CardData cardData, bool showError = true)
		{
			if (cardData == null)
				return false;

			if (!cardData.IsUnlocked())
			{
				if (showError)
				{
					var errorKey = GetMessageByUnlockCondition(cardData.contentUnlockCondition);
					ViewManager.Instance.AddView(View.GameWarningMessageView, Localization.Instance.GetLocalizedString(errorKey));
				}

				return false;
			}
			
			if (!CardInventoryManager.Instance.HasCardInInventory(cardData.uid))
			{
				if (showError)
				{
					var dialogData = GameDialogDescriptors.CardNotOwnedDialog;
					dialogData.acceptButtonCallback = data => ViewManager.Instance.AddView(View.CardLibraryView, null);
					ViewManager.Instance.AddView(View.GameDialog, dialogData);
				}

				return false;
			}

			return true;
		}
		
		
		/// <summary>
		/// Runs no checks of its own; it shows placement instructions and switches the city to
		/// Building input mode with the card flagged as dragged, leaving the placement to that
		/// mode.
		/// </summary>
		public static void PlaceEntity(CardData cardData)
		{
			var infoPanelData = new InfoPanelView.InfoPanelViewParam
			{
				title = Localization.Instance.GetLocalizedString("building_placement__info_panel_instructions"),
				stateId = InfoPanelViewStateID.PlaceNewBuilding,
			};
			
			ViewManager.Instance.AddView(View.InfopanelView, infoPanelData);
			
			var inputData = new BuildingInputMode.BuildingInputMixedData
			{
				cardData = cardData,
				isCardDrag = true
			};
			
			EventRelay.Dispatch<CityStateEvent>(CityStateEvent.ChangeState, new InputModeIdWithData(InputModeId.Building, inputData));
		}

		
		public static void AssignVehiclesToDepot(System.Collections.Generic.List<TransportVehicleData> newVehicleList, 
			System.Collections.Generic.Dictionary<TransportVehicleData, int> addedVehicles, System.Collections.Generic.Dictionary<TransportVehicleData, int> removedVehicles)
		{
			// Works on the currently selected entity as a Depot; newVehicleList replaces its whole
			// vehicle list, and capacity is refreshed once after the rebuild.
			var depot = City.City.Instance.SelectionManager.SelectedEntity as Depot;
			depot.ClearVehicleList(false);

			foreach (var vehicleData in newVehicleList)
			{
				depot.AddVehicleData(vehicleData, false);
			}
			depot.RefreshTransportLineCapacity();
			
			//calculate balance
			int coinBalance = 0; 
			var addedCards = new System.Collections.Generic.Dictionary<CardData, int>(addedVehicles.Count);
			foreach (var keyValuePair in addedVehicles)
			{
				coinBalance += keyValuePair.Key.CardData.PlacingCost * keyValuePair.Value;
				addedCards.Add(keyValuePair.Key.CardData, keyValuePair.Value);
			}

			var removedCards = new System.Collections.Generic.Dictionary<CardData, int>(addedVehicles.Count);
			foreach (var keyValuePair in removedVehicles)
			{
				coinBalance -= keyValuePair.Key.CardData.PlacingCost * keyValuePair.Value;
				removedCards.Add(keyValuePair.Key.CardData, keyValuePair.Value);
			}

			// Removed vehicles return their cards to inventory before added vehicles take theirs
			// out.
			if (removedCards.Count > 0)
				CardInventoryManager.Instance.AddCards(removedCards);
			
			if (addedCards.Count > 0)
				CardInventoryManager.Instance.RemoveCards(addedCards);
			
			if (coinBalance > 0)
				Player.Wallet.SpendCoins(coinBalance);
			else if (coinBalance < 0)
				Player.Wallet.AddCoins(-coinBalance);
			
			// The world is saved after the wallet and inventory updates, and then the city returns
			// to Overview mode.
			SaveSystem.Save(SaveType.WorldEntities);
			EventRelay.Dispatch<CityStateEvent>(CityStateEvent.ChangeState, InputModeId.Overview);
		}

		
		
		/// <summary>
		/// The checks run in order: ownership, a next level existing, enough spare copies to merge,
		/// and coins for UpgradeCost. Each failure shows a message and stops before anything
		/// changes.
		/// </summary>
		public static void UpgradeCard(CardData cardData)
		{
			var ownedCard = CardInventoryManager.Instance.GetOwnedCardById(cardData.uid);

			if (ownedCard == null)
			{
				DebugTools.LogError("error: can't upgrade a card that the user doesn't own!");
				return;
			}

			var upgradeData = GameDatabase.Instance.GetUpgradeDataByRarityAndLevel(cardData.CardRarity, cardData.LevelUid);

			if (upgradeData == null || cardData.IsMaxLevel())
			{
				ViewManager.Instance.AddView(View.GameWarningMessageView, Localization.Instance.GetLocalizedString("card__upgrade__error__max_level_reached"));
				return;
			}

			var amountOfCardsToMerge = upgradeData.GetRelativeAmountOfCardsToMerge(cardData.EntityData);

			if (ownedCard.AmountAvailable < amountOfCardsToMerge)
			{
				ViewManager.Instance.AddView(View.GameWarningMessageView, Localization.Instance.GetLocalizedString("card__upgrade__error__not_enough_cards"));
				return;
			}
			
			if (!Player.Wallet.CheckCoinSolvency(cardData.UpgradeCost))
			{
				Player.Wallet.ShowNotEnoughCoins();
				return;
			}

						
			// Copies are spent only after every check has passed, so a failed upgrade leaves the
			// inventory untouched.
			CardInventoryManager.Instance.RemoveCard(cardData, amountOfCardsToMerge);

			var cityEntity = City.City.Instance.SelectionManager.SelectedEntity;

			// If the selected city entity is built from this card, that entity is upgraded in
			// place and the next-level card is registered with zero copies only when not already
			// owned; otherwise the player gains one next-level card.
			if (cardData.EntityData != null && cityEntity != null
			    && cityEntity.StaticData.uid == cardData.EntityData.uid)
			{
				cityEntity.UpgradeEntity();
				SaveSystem.Save(SaveType.WorldEntities);
				var newCardData = GameDatabase.Instance.GetCardOfNextLevel(cardData);
				
				if (!CardInventoryManager.Instance.HasCardInInventory(newCardData.uid))
				{
					CardInventoryManager.Instance.AddCard(newCardData, 0);
				}
			}
			else
			{
				var newCardData = GameDatabase.Instance.GetCardOfNextLevel(cardData);
				CardInventoryManager.Instance.AddCard(newCardData,1);
			}
			
			// Coins and XP are applied after the inventory change, followed by the upgrade and
			// payoff events; the last dispatch starts the payoff sequence.
			Player.Wallet.SpendCoins(cardData.UpgradeCost);
			Player.PlayerLevel.AddXp(upgradeData.XpGiven, true);

			EventRelay.Dispatch<CardActionEvent>(CardActionEvent.CardUpgraded, cardData);
			EventRelay.Dispatch<PayoffEvents>(PayoffEvents.CardLevelUp, cardData);
			EventRelay.Dispatch<PayoffEvents>(PayoffEvents.TriggerPayoffSequence, null);
		}
		
		/// <summary>
		/// Finds the depot's card set by BaseUid; when there is more than one match the count is
		/// logged and the first set is used. Returns true as soon as a live, unlocked vehicle card
		/// in that set still has an available copy.
		/// </summary>
		private static bool AnyVehicleAvailableForDepot(CardData depotCard)
		{
			var depotCardSet = GameDatabase.Instance.DepotCardSetDatabase.Where(cardSet => cardSet.DepotBaseUid == depotCard.BaseUid);

			if (depotCardSet.Count() != 1)
			{
				DebugTools.LogError("Found " + depotCardSet.Count() + " card sets for depot " + depotCard.Name + ", expected 1");
				
				if (!depotCardSet.Any()) //if we found none, we have an issue
					return false;
			}
			
			var cardSet = depotCardSet.First();
			foreach (var pair in GameDatabase.Instance.CardDatabase)
			{
				var cardData = pair.Value;

				if (!cardData.isLive)
					continue;
				
				if (cardData.CardType == CardTypeEnum.Vehicle && 
				    cardSet.VehicleCards.Contains(cardData) && 
				    cardData.IsUnlocked())
				{
					if (CardInventoryManager.Instance.IsCardAvailable(cardData.uid))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Maps the card's unlock condition to a localization key for the locked-card warning;
		/// unlisted conditions get an empty key.
		/// </summary>
		private static string GetMessageByUnlockCondition(int unlockCondition)
		{
			switch ((ContentUnlockConditionEnum)unlockCondition)
			{
				case ContentUnlockConditionEnum.Level:
					return CARD_LOCKED_LOCKEY;
				
				case ContentUnlockConditionEnum.Population:
					return CARD_LOCKED_POPULATION_LOCKEY;
				
				case ContentUnlockConditionEnum.Popularity:
					return CARD_LOCKED_POPULARITY_LOCKEY;
				
				case ContentUnlockConditionEnum.CompanyValue:
					return CARD_LOCKED_COMPANY_VALUE_LOCKEY;
				
				default:
					return string.Empty;
			}
		}
	}
}
