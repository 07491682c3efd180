/*
 * Shows a HUD panel of placeable building cards, grouped by category and filter tab, and of depot
 * card sets for the goods category. Awake buckets the card database into sortedCardData by
 * category and then filter. OnEnable wires the buttons and card events, then waits for the
 * highlight component before re-selecting the remembered category. Each category handler sets the
 * header, shows one list container, resets the tab when the category changes and rebuilds the tab
 * row. Switching a tab on fills its list and dispatches the resource types the chosen depot can
 * carry. activeCategory and selectedTabString are static, so the last category and tab carry over
 * to later instances of this view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Copper.Module.ViewManagerSystem;
using DG.Tweening;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
	public class DepotsAndBuildingsHUDView : BaseView
	{
		/// <summary>
		/// Static, so it outlives any single view instance and is read by SetInitialCategory when
		/// the panel is next enabled.
		/// </summary>
		private static CardCategoryEnum activeCategory = CardCategoryEnum.RCIT;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private Button rcitButton;

		[SerializeField]
		private Button parksButton;

		[SerializeField]
		private Button modularButton;

		[SerializeField]
		private Button landmarksButton;

		/// <summary>
		/// Sentinel for "no tab chosen"; UpdateTabs and UpdateTransportTabs replace it with the
		/// first tab's localized text.
		/// </summary>
		private const string NO_TAB_SELECTED_ID = "None";

		private const float TAB_HIGHLIGHLIGHT_OFFSET = 2.5f;

		private const float TAB_HIGHLIGHT_YMARGIN = 12f;

		[SerializeField]
		private ButtonHighlight buttonHighlight;

		[SerializeField]
		private ScrollRect scrollRect;

		[SerializeField]
		private CardScrollList cards;

		[SerializeField]
		private CategoryList tabs;

		[SerializeField]
		private Text header;

		[SerializeField]
		private Button goodsButton;

		[SerializeField]
		private CardSetScrollList cardSets;

		[SerializeField]
		private GameObject transportLineListTransform;

		[SerializeField]
		private GameObject buildingsListTransform;

		/// <summary>
		/// Filled only by UpdateTransportTabs, which clears it first.
		/// </summary>
		private List<PoolableButton> activeTabButtons = new List<PoolableButton>();

		/// <summary>
		/// Category, then filter, then cards, built once in Awake. Keys exist only for categories
		/// in validCategories that have at least one displayed card, and only for filters that
		/// occur among those cards.
		/// </summary>
		private Dictionary<CardCategoryEnum, Dictionary<CardFilterEnum, List<CardData>>> sortedCardData = new Dictionary<CardCategoryEnum, Dictionary<CardFilterEnum, List<CardData>>>();

		/// <summary>
		/// Only these categories are bucketed by InitializeCardData.
		/// </summary>
		private readonly List<CardCategoryEnum> validCategories = new List<CardCategoryEnum>
		{
			CardCategoryEnum.RCIT,
			CardCategoryEnum.Parks,
			CardCategoryEnum.Landmarks
		};

		private static string selectedTabString = NO_TAB_SELECTED_ID;

		/// <summary>
		/// Runs once per instance, before the first OnEnable. The lists are initialized before
		/// anything is added to them.
		/// </summary>
		private void Awake()
		{
			InitializeCardData();
			modularButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Every listener added here is removed in OnDisable, so enabling the panel again does not
		/// stack duplicate handlers. Clicks and drags from both lists share one pair of handlers.
		/// </summary>
		private void OnEnable()
		{
			closeButton.onClick.AddListener(OnCloseButtonPressed);
			rcitButton.onClick.AddListener(OnRCITButton);
			parksButton.onClick.AddListener(OnParksButton);
			landmarksButton.onClick.AddListener(OnLandmarksButton);
			modularButton.onClick.AddListener(OnModularButton);
			goodsButton.onClick.AddListener(OnGoodsButton);
			cards.onAnyCardClicked += OnCardClicked;
			cards.onAnyCardDragged += OnCardDragged;
			cardSets.onAnyCardClicked += OnCardClicked;
			cardSets.onAnySetCardDragged += OnCardDragged;
			// Category selection is deferred until the highlight component has registered its
			// buttons.
			StartCoroutine(WaitForButtonHighlightInitialized());
		}

		private void OnDisable()
		{
			closeButton.onClick.RemoveListener(OnCloseButtonPressed);
			rcitButton.onClick.RemoveListener(OnRCITButton);
			parksButton.onClick.RemoveListener(OnParksButton);
			landmarksButton.onClick.RemoveListener(OnLandmarksButton);
			modularButton.onClick.RemoveListener(OnModularButton);
			goodsButton.onClick.RemoveListener(OnGoodsButton);
			cards.onAnyCardClicked -= OnCardClicked;
			cards.onAnyCardDragged -= OnCardDragged;
			cardSets.onAnyCardClicked -= OnCardClicked;
			cardSets.onAnySetCardDragged -= OnCardDragged;
		}

		/// <summary>
		/// Polls at the end of each frame until ButtonsAreRegistered is true. It then waits one
		/// more frame before selecting the category.
		/// </summary>
		private IEnumerator WaitForButtonHighlightInitialized()
		{
			WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
			while (!buttonHighlight.ButtonsAreRegistered)
			{
				yield return waitForEndOfFrame;
			}

			yield return waitForEndOfFrame;
			SetInitialCategory();
		}

		/// <summary>
		/// Replays the stored category's handler, so a reopened panel shows the category it last
		/// showed. The default branch covers RCIT and any value not listed.
		/// </summary>
		private void SetInitialCategory()
		{
			switch (activeCategory)
			{
				case CardCategoryEnum.Parks:
					OnParksButton();
					buttonHighlight.HighlightButton(parksButton);
					break;
				case CardCategoryEnum.Landmarks:
					OnLandmarksButton();
					buttonHighlight.HighlightButton(landmarksButton);
					break;
				case CardCategoryEnum.ModularBuildings:
					OnModularButton();
					buttonHighlight.HighlightButton(modularButton);
					break;
				case CardCategoryEnum.Goods:
					OnGoodsButton();
					buttonHighlight.HighlightButton(goodsButton);
					break;
				default:
					OnRCITButton();
					buttonHighlight.HighlightButton(rcitButton);
					break;
			}
		}

		/// <summary>
		/// When Goods is active, Commuter depots also count. For example, a Commuter depot returns
		/// true under Goods and false under Parks.
		/// </summary>
		private bool DepotIsInActiveCategory(DepotData depot)
		{
			if (activeCategory == CardCategoryEnum.Goods && (depot.CardData.CardCategory == CardCategoryEnum.Goods || depot.CardData.CardCategory == CardCategoryEnum.Commuter))
			{
				return true;
			}

			return depot.CardData.CardCategory == activeCategory;
		}

		/// <summary>
		/// Within each filter list, cards keep the database's enumeration order. The inner
		/// dictionary and list are created on first use.
		/// </summary>
		private void InitializeCardData()
		{
			cards.Initialize();
			tabs.Initialize();
			cardSets.Initialize();
			foreach (KeyValuePair<int, CardData> cardEntry in GameDatabase.Instance.CardDatabase)
			{
				CardData card = cardEntry.Value;
				if (card.IsDisplayedInLists() && validCategories.Contains(card.CardCategory))
				{
					if (!sortedCardData.ContainsKey(card.CardCategory))
					{
						sortedCardData.Add(card.CardCategory, new Dictionary<CardFilterEnum, List<CardData>>());
					}

					if (!sortedCardData[card.CardCategory].ContainsKey(card.CardFilter))
					{
						sortedCardData[card.CardCategory].Add(card.CardFilter, new List<CardData>());
					}

					sortedCardData[card.CardCategory][card.CardFilter].Add(card);
				}
			}
		}

		/// <summary>
		/// Hides the card list, then asks the city state to return to overview input mode.
		/// </summary>
		private void OnCloseButtonPressed()
		{
			cards.Hide();
			EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
		}

		/// <summary>
		/// Every category handler follows one pattern: the tab resets only when the category
		/// actually changes. Pressing the current category again rebuilds the tabs but keeps the
		/// selected one.
		/// </summary>
		private void OnParksButton()
		{
			header.text = Localization.Instance.GetLocalizedString("buildinghud_park");
			SetToBuildingsList();
			if (activeCategory != CardCategoryEnum.Parks)
			{
				activeCategory = CardCategoryEnum.Parks;
				selectedTabString = NO_TAB_SELECTED_ID;
			}

			UpdateTabs();
		}

		/// <summary>
		/// A locked button opens a message view and returns before any state changes. GetComponent
		/// must find an ILockableButton on the button.
		/// </summary>
		private void OnModularButton()
		{
			ILockableButton component = modularButton.GetComponent<ILockableButton>();
			if (component.IsLocked)
			{
				ViewManager.Instance.AddView(-1367863870, Localization.Instance.GetLocalizedString("card__build__error__card_locked"));
				return;
			}

			header.text = Localization.Instance.GetLocalizedString("buildinghud_modular");
			SetToBuildingsList();
			if (activeCategory != CardCategoryEnum.ModularBuildings)
			{
				activeCategory = CardCategoryEnum.ModularBuildings;
				selectedTabString = NO_TAB_SELECTED_ID;
			}

			UpdateTabs();
		}

		private void OnRCITButton()
		{
			header.text = Localization.Instance.GetLocalizedString("buildinghud_rcit");
			SetToBuildingsList();
			if (activeCategory != CardCategoryEnum.RCIT)
			{
				activeCategory = CardCategoryEnum.RCIT;
				selectedTabString = NO_TAB_SELECTED_ID;
			}

			UpdateTabs();
		}

		private void OnLandmarksButton()
		{
			header.text = Localization.Instance.GetLocalizedString("buildinghud_landmark");
			SetToBuildingsList();
			if (activeCategory != CardCategoryEnum.Landmarks)
			{
				activeCategory = CardCategoryEnum.Landmarks;
				selectedTabString = NO_TAB_SELECTED_ID;
			}

			UpdateTabs();
		}

		/// <summary>
		/// Goods uses the transport-line container and depot tabs instead of sortedCardData.
		/// </summary>
		private void OnGoodsButton()
		{
			header.text = Localization.Instance.GetLocalizedString("transporthud_goods");
			SetToTransportLineList();
			if (activeCategory != CardCategoryEnum.Goods)
			{
				activeCategory = CardCategoryEnum.Goods;
				selectedTabString = NO_TAB_SELECTED_ID;
			}

			UpdateTransportTabs();
		}

		/// <summary>
		/// Opens the details view with the card's data and its temporary amount.
		/// </summary>
		public void OnCardClicked(CardWidget card)
		{
			CardDetailsView.CardDetailsViewParam param = new CardDetailsView.CardDetailsViewParam
			{
				cardData = card.cardData,
				tempAmount = card.temporaryAmount
			};
			ViewManager.Instance.AddView(997722807, param);
		}

		/// <summary>
		/// Dragging skips the details view and starts placement directly.
		/// </summary>
		public void OnCardDragged(CardWidget card)
		{
			CardFlowSelector.PlaceEntity(card.cardData);
		}

		private void RefreshCardDisplay()
		{
			cards.RefreshDisplay();
		}

		/// <summary>
		/// cardSets holds only the selected set. The resource list comes from the first depot
		/// card's EntityData read as DepotData. An empty set logs an error and returns before
		/// RefreshDisplay.
		/// </summary>
		private void OnTransportTabSelected(DepotCardSetData depotCardSetData, string tabString)
		{
			selectedTabString = tabString;
			cardSets.ClearItems();
			cardSets.AddItem(depotCardSetData);
			if (depotCardSetData.DepotCards == null || depotCardSetData.DepotCards.Count == 0)
			{
				DebugTools.LogError("OnTransportTabSelected - error: card set data has no depot!");
				return;
			}

			EventRelay.Dispatch(TransportLineEvent.SelectedDepotTypeChanged, (depotCardSetData.DepotCards[0].EntityData as DepotData).ResourcesItCanCarry);
			cardSets.RefreshDisplay();
		}

		/// <summary>
		/// Requires sortedCardData to hold activeCategory and cardFilter. The empty resource list
		/// tells listeners that no depot type is selected.
		/// </summary>
		private void OnBuildingTabSelected(CardFilterEnum cardFilter, string tabString)
		{
			selectedTabString = tabString;
			cards.ClearItems();
			List<CardData> list = sortedCardData[activeCategory][cardFilter];
			foreach (CardData item in list)
			{
				cards.AddItem(item);
			}

			EventRelay.Dispatch(TransportLineEvent.SelectedDepotTypeChanged, new List<ResourceTypeEnum>());
			cards.RefreshDisplay();
		}

		/// <summary>
		/// Tabs are ordered by numeric enum value. For example, filters valued 3 and 1 give tab 1
		/// first, and with no tab chosen that tab's text becomes selectedTabString. Selection is
		/// matched by localized text, so filters that share a translation both match.
		/// </summary>
		private void UpdateTabs()
		{
			tabs.Clear();
			List<CardFilterEnum> list = sortedCardData[activeCategory].Keys.ToList();
			list = list.OrderBy((CardFilterEnum filter) => (int)filter).ToList();
			int num = 0;
			for (int i = 0; i < list.Count; i++)
			{
				CardFilterEnum tabFilter = list[i];
				string textStr = TabsTranslationHelper.GetLocalizedStringForCardFilter(tabFilter);
				if (selectedTabString == NO_TAB_SELECTED_ID)
				{
					selectedTabString = textStr;
				}

				PoolableButton tabButton = tabs.AddButton(textStr);
				AddTutorialComponents(tabButton.gameObject, tabFilter.ToString());
				// Captures this iteration's tabFilter and textStr, so each tab loads its own
				// filter.
				UnityAction<bool> action = delegate(bool active)
				{
					if (active)
					{
						OnBuildingTabSelected(tabFilter, textStr);
					}
				};
				tabButton.Toggle.onValueChanged.AddListener(action);
				num++;
				bool flag = tabButton.GetActiveText() == selectedTabString;
				// Invoking directly runs the handler even when isOn already equals flag. In that
				// case Unity's setter sends no change event. A false value does nothing in the
				// handler.
				tabButton.Toggle.onValueChanged.Invoke(flag);
				tabButton.Toggle.isOn = flag;
			}
		}

		/// <summary>
		/// Adds one tab for each live, level-1 depot card in the active category, across every set.
		/// A set with several qualifying cards therefore gives several tabs that all select that
		/// set. Null sets are logged and skipped.
		/// </summary>
		private void UpdateTransportTabs()
		{
			tabs.Clear();
			activeTabButtons.Clear();
			List<DepotCardSetData> depotCardSetDatabase = GameDatabase.Instance.DepotCardSetDatabase;
			for (int i = 0; i < depotCardSetDatabase.Count; i++)
			{
				DepotCardSetData depotSet = depotCardSetDatabase[i];
				if (depotSet == null)
				{
					DebugTools.LogError("Null DepotCardSetData in Dictionary retrieved from GameDatabase. Check DB!");
					continue;
				}

				List<CardData> depotCards = depotSet.DepotCards;
				for (int j = 0; j < depotCards.Count; j++)
				{
					DepotData depot = depotCards[j].EntityData as DepotData;
					if (!depotCards[j].isLive || depotCards[j].LevelUid != 1 || !DepotIsInActiveCategory(depot))
					{
						continue;
					}

					string textStr = TabsTranslationHelper.GetLocalizedStringForCardFilter(depot.CardData.CardFilter);
					if (selectedTabString == NO_TAB_SELECTED_ID)
					{
						selectedTabString = textStr;
					}

					PoolableButton tabButton = tabs.AddButton(textStr);
					AddTutorialComponents(tabButton.gameObject, depot.CardData.CardFilter.ToString());
					UnityAction<bool> action = delegate(bool active)
					{
						if (active)
						{
							OnTransportTabSelected(depotSet, textStr);
						}
					};
					tabButton.Toggle.onValueChanged.AddListener(action);
					activeTabButtons.Add(tabButton);
					bool flag = tabButton.GetActiveText() == selectedTabString;
					// The selected tab dispatches its resource types while the tabs are being
					// built, before its handler fills the list.
					if (flag)
					{
						EventRelay.Dispatch(TransportLineEvent.SelectedDepotTypeChanged, depot.ResourcesItCanCarry);
					}

					tabButton.Toggle.onValueChanged.Invoke(flag);
					tabButton.Toggle.isOn = flag;
				}
			}
		}

		/// <summary>
		/// Deactivates the object while it adds or configures components, then reactivates it.
		/// Existing components are reused, so pooled buttons do not collect duplicates.
		/// </summary>
		private void AddTutorialComponents(GameObject tabGameObject, string textStr)
		{
			tabGameObject.SetActive(value: false);
			TutorialUIElement tutorialUIElement = tabGameObject.GetComponent<TutorialUIElement>();
			if (tutorialUIElement == null)
			{
				tutorialUIElement = tabGameObject.AddComponent<TutorialUIElement>();
			}

			// The ID is the name passed in, upper-cased, plus "_TAB"; a value named Bus would give
			// "BUS_TAB".
			tutorialUIElement.TutorialElementID = $"{textStr.ToUpper()}_TAB";
			tutorialUIElement.Offset = Vector2.up * TAB_HIGHLIGHLIGHT_OFFSET;
			tutorialUIElement.YMargin = TAB_HIGHLIGHT_YMARGIN;
			TutorialToggleElementEventSender tutorialToggleElementEventSender = tabGameObject.GetComponent<TutorialToggleElementEventSender>();
			if (tutorialToggleElementEventSender == null)
			{
				tutorialToggleElementEventSender = tabGameObject.AddComponent<TutorialToggleElementEventSender>();
			}

			tutorialToggleElementEventSender.EventCompletionEvent = TutorialStepCompletionEnum.ButtonPressed;
			tutorialToggleElementEventSender.TutorialElement = tutorialUIElement;
			tabGameObject.SetActive(value: true);
		}

		/// <summary>
		/// Exactly one of the two containers is left active, and SetActive is called only when a
		/// state differs.
		/// </summary>
		private void SetToTransportLineList()
		{
			if (!transportLineListTransform.activeSelf)
			{
				transportLineListTransform.SetActive(value: true);
			}

			if (buildingsListTransform.activeSelf)
			{
				buildingsListTransform.SetActive(value: false);
			}
		}

		private void SetToBuildingsList()
		{
			if (!buildingsListTransform.activeSelf)
			{
				buildingsListTransform.SetActive(value: true);
			}

			if (transportLineListTransform.activeSelf)
			{
				transportLineListTransform.SetActive(value: false);
			}
		}

		/// <summary>
		/// The base teardown runs first, and the card list is hidden afterwards.
		/// </summary>
		public override void DestroyView()
		{
			base.DestroyView();
			cards.Hide();
		}
	}
}
