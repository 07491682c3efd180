/*
 * Drives the info panel for the currently selected depot. On enable it binds the button handlers
 * and reads the selected entity from the city's selection manager. It then subscribes to that
 * depot's coin updates, starts a repeating timer that asks the depot to recompute its coins, and
 * registers for transport line resolution events. UpdateView and the ResolvedLines event both lead
 * to SetToSelectedStateUI, which restarts a coroutine that refreshes the cycle arrows, error
 * message, error icons, price panel and coin gauge. OnDisable removes these registrations again.
 * The price panel and the detailed info panel are closed against each other, so opening one hides
 * the other.
 */
using System.Collections;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Panels;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.Core.Time;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
  public class DepotInfoPanelView : InfoPanelView
  {
    /// <summary>
    /// Localization keys passed to SetError; only one message is shown at a time, picked by
    /// priority in DisplayErrorMessage.
    /// </summary>
    private const string ERROR_KEY_NO_RAILS = "transportline__error_message__not_connected_rail";
    private const string ERROR_KEY_NO_ROADS = "transportline__error_message__not_connected_road";
    private const string ERROR_KEY_NO_TRANSPORT_LINES = "transportline__error_message__no_transport_line";
    private const string ERROR_KEY_NO_VEHICLES = "transportline__error_message__no_vehicles";
    private const string ERROR_KEY_NO_RESOURCES = "transportline__error_message__no_resources_carried";

    /// <summary>
    /// Seconds between timer ticks that call UpdateCurrentCoins.
    /// </summary>
    private const float UPDATE_COINS_INTERVAL = 1;

    [Header( "Depot Title Bar" )]
    [SerializeField]
    private Button upgradeButton = null;

    [SerializeField]
    private Image upgradeButtonIcon = null;

    [SerializeField]
    private Image upgradeIcon = null;

    [SerializeField]
    private Text levelText = null;

    [Header( "Depot Gauges" )]
    [SerializeField]
    private Slider coinGaugeSlider = null;

    [SerializeField]
    private Text coinGaugeCurrent = null;

    [SerializeField]
    private Text coinGaugeMax = null;

    [SerializeField]
    private Button coinSliderFillButton = null;

    [Header( "Depot Error Message" )]
    [SerializeField]
    private Text errorMessage = null;

    [Header( "Depot Panel Buttons" )]
    [SerializeField]
    private Image moveErrorIcon = null;

    [SerializeField]
    private Button priceButton = null;

    [SerializeField]
    private Button editButton = null;

    [SerializeField]
    private Image editErrorIcon = null;

    [SerializeField]
    private Button vehicleButton = null;

    [SerializeField]
    private Image vehicleErrorIcon = null;

    [SerializeField]
    private Image infoErrorIcon = null;

    [Header( "Depot Other" )]
    [SerializeField]
    private PricePanel pricePanel = null;

    [SerializeField]
    private Button cycleArrowLeft = null;

    [SerializeField]
    private Button cycleArrowRight = null;

    /// <summary>
    /// Set in OnEnable from the selection manager and cleared in OnDisable; the handlers all
    /// dereference it, so the panel must only be enabled while the selected entity is a Depot.
    /// </summary>
    private Depot selectedDepot = null;

    /// <summary>
    /// Started in OnEnable and stopped and released in OnDisable.
    /// </summary>
    private Timer timer = null;

    /// <summary>
    /// Holds the running RefreshDepotPanel so that a newer refresh can cancel an older one still
    /// waiting for the end of the frame.
    /// </summary>
    private Coroutine refreshDepotPanelCoroutine = null;

    /// <summary>
    /// Makes the parent containers of the action buttons and the coin gauge active once, before any
    /// error-dependent toggling hides parts of them.
    /// </summary>
    private void Awake()
    {
      Toggle(
          true,
          editButton.transform.parent,
          infoButton.transform.parent,
          moveButton.transform.parent,
          priceButton.transform.parent,
          vehicleButton.transform.parent,
          coinGaugeSlider.transform.parent);
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      upgradeButton.onClick.AddListener( OnUpgradePressed );
      priceButton.onClick.AddListener( OnPricePressed );
      editButton.onClick.AddListener( OnEditPressed );
      vehicleButton.onClick.AddListener( OnVehiclePressed );
      cycleArrowLeft.onClick.AddListener( OnCycleLeftPressed );
      cycleArrowRight.onClick.AddListener( OnCycleRightPressed );
      coinSliderFillButton.onClick.AddListener( OnCoinSliderFillPressed );

      // The as-cast yields null when the selection is not a Depot, and the subscription on the
      // next line would then throw.
      selectedDepot = City.City.Instance.SelectionManager.SelectedEntity as Depot;
      selectedDepot.CurrentCoinsUpdated += OnCoinsUpdated;
      // Each tick calls UpdateCurrentCoins; the gauge itself is redrawn by OnCoinsUpdated when the
      // depot raises CurrentCoinsUpdated.
      timer = Timer.Start( UPDATE_COINS_INTERVAL, null, -1, UpdateCurrentCoins );

      EventRelay.Register(
          this,
          typeof( TransportLineResolutionEvents ) );

      // Must run after selectedDepot is assigned, because the override reads the depot's card
      // data.
      ToggleUpgradeButtonVisual();
    }

    protected override void OnDisable()
    {
      base.OnDisable();

      upgradeButton.onClick.RemoveListener( OnUpgradePressed );
      priceButton.onClick.RemoveListener( OnPricePressed );
      editButton.onClick.RemoveListener( OnEditPressed );
      vehicleButton.onClick.RemoveListener( OnVehiclePressed );
      cycleArrowLeft.onClick.RemoveListener( OnCycleLeftPressed );
      cycleArrowRight.onClick.RemoveListener( OnCycleRightPressed );
      coinSliderFillButton.onClick.RemoveListener( OnCoinSliderFillPressed );

      // Unsubscribe before clearing the field, otherwise the depot keeps calling OnCoinsUpdated on
      // a disabled panel.
      selectedDepot.CurrentCoinsUpdated -= OnCoinsUpdated;
      selectedDepot = null;

      EventRelay.Unregister( this, typeof( TransportLineResolutionEvents ) );
      timer.Stop();
      timer = null;
    }

    public override void UpdateView( object data )
    {
      // Direct cast: data must be an InfoPanelViewDepotParam, and a null or other type throws
      // here.
      InfoPanelViewDepotParam dataParams = (InfoPanelViewDepotParam) data;

      hudTitle.text = dataParams.title;

      // Only the Selected state is handled; any other state logs an error and leaves everything
      // but the title unchanged.
      switch( dataParams.stateId )
      {
        case InfoPanelViewStateID.Selected:
          SetToSelectedStateUI( dataParams );
          break;

        default:
          DebugTools.LogError( "[DepotInfoPanelView] Unexpected state ID for UpdateView" );
          break;
      }
    }

    public override void HandleEvent( System.IComparable gameEvent, object data )
    {
      base.HandleEvent( gameEvent, data );

      // Reacts only to ResolvedLines; the event's data is not used, so the parameters are rebuilt
      // from the depot's current name, notification flags and transport family.
      if( gameEvent is TransportLineResolutionEvents )
      {
        TransportLineResolutionEvents evt = (TransportLineResolutionEvents) gameEvent;

        switch( evt )
        {
          case TransportLineResolutionEvents.ResolvedLines:
            InfoPanelViewDepotParam param = new InfoPanelViewDepotParam();
            param.title = selectedDepot.SaveData.NumberedName;
            param.stateId = InfoPanelViewStateID.Selected;
            param.errors = selectedDepot.NotificationFlags;
            param.type = selectedDepot.StaticData.TransportFamily;
            SetToSelectedStateUI( param );
            break;

          default:
            break;
        }
      }
    }

    /// <summary>
    /// Chooses one of three looks: at max level the max sprite without arrow, when the inventory
    /// cannot upgrade the card the blue sprite without arrow, otherwise the upgrade sprite with
    /// arrow. The level text is set in every case.
    /// </summary>
    protected override void ToggleUpgradeButtonVisual()
    {
      base.ToggleUpgradeButtonVisual();

      CardData cardData = selectedDepot.StaticData.CardData;

      if( cardData.IsMaxLevel() )
      {
        SetUpgradeButtonVisuals( maxUpgradeSprite, false );
      }
      else if( CardInventoryManager.Instance.CanUpgradeCard( cardData ) == false )
      {
        SetUpgradeButtonVisuals( normalBlueSprite, false );
      }
      else
      {
        SetUpgradeButtonVisuals( upgradeSprite, true );
      }

      levelText.text = cardData.LevelUid.ToString();
    }

    private void SetUpgradeButtonVisuals( Sprite sprite, bool enableArrow )
    {
      upgradeButtonIcon.sprite = sprite;
      upgradeIcon.enabled = enableArrow;
    }

    private void OnUpgradePressed()
    {
      EventRelay.Dispatch( InfoPanelEvent.UpgradeButtonPressed, null );
    }

    private void OnEditPressed()
    {
      EventRelay.Dispatch( InfoPanelEvent.SelectedEditButtonPressed, null );
    }

    private void OnPricePressed()
    {
      SetToTicketPriceAdjustmentUI();
    }

    private void OnVehiclePressed()
    {
      EventRelay.Dispatch( InfoPanelEvent.SelectedVehicleButtonPressed, null );
    }

    private void OnCycleLeftPressed()
    {
      EventRelay.Dispatch( InfoPanelEvent.DepotCyclePrevious, null );
    }

    private void OnCycleRightPressed()
    {
      EventRelay.Dispatch( InfoPanelEvent.DepotCycleNext, null );
    }

    /// <summary>
    /// Stopping the previous run first means only the most recent parameters are applied, even if
    /// an earlier refresh was still paused.
    /// </summary>
    private void SetToSelectedStateUI( InfoPanelViewDepotParam param )
    {
      if( refreshDepotPanelCoroutine != null )
      {
        StopCoroutine( refreshDepotPanelCoroutine );
        refreshDepotPanelCoroutine = null;
      }

      refreshDepotPanelCoroutine = StartCoroutine( RefreshDepotPanel( param ) );
    }

    public struct InfoPanelViewDepotParam
    {
      public string title;
      public InfoPanelViewStateID stateId;
      public TransportFamilyEnum type;
      public DepotNotification errors;
    }

    private IEnumerator RefreshDepotPanel( InfoPanelViewDepotParam param )
    {
      if( param.errors != DepotNotification.None )
      {
        // Active Error Message but get disable on next frame.
        Toggle( true, errorMessage.transform, errorMessage.transform.parent );
        yield return new WaitForEndOfFrame();
      }

      // All error icons are cleared first because DisplayErrorIcons only ever switches icons on.
      Toggle( false, editErrorIcon.transform, vehicleErrorIcon.transform, infoErrorIcon.transform, moveErrorIcon.transform );

      // The cycle arrows appear only when the city holds more than one depot of this transport
      // family; for example, one depot hides them and two show them.
      bool showArrows = City.City.Instance.EntityCollection.GetDepotsByType( param.type ).Count > 1;

      Toggle( showArrows, cycleArrowLeft.transform, cycleArrowRight.transform );

      DisplayErrors( param.errors );

      // Calls Show again on a price panel that is already open; a closed price panel stays closed.
      if( pricePanel.gameObject.activeSelf )
      {
        pricePanel.Show();
      }

      detailedInfoPanel.ResetContent();

      // Draws the gauge straight away from the saved coin count instead of waiting for the next
      // CurrentCoinsUpdated.
      OnCoinsUpdated( (int) selectedDepot.SaveData.CurrentCoinCount, selectedDepot.MaxCoinCount );
    }

    /// <summary>
    /// Toggles the price panel and closes the detailed info panel, so the two never stay open
    /// together.
    /// </summary>
    private void SetToTicketPriceAdjustmentUI()
    {
      if( pricePanel.gameObject.activeSelf == false )
      {
        pricePanel.Show();
      }
      else
      {
        pricePanel.Hide();
      }

      if( detailedInfoPanel.gameObject.activeSelf )
      {
        detailedInfoPanel.Hide();
      }
    }

    protected override void SetToDetailedInfoUI()
    {
      base.SetToDetailedInfoUI();

      if( pricePanel.gameObject.activeSelf )
      {
        pricePanel.Hide();
      }
    }

    /// <summary>
    /// The message and the coin gauge share space: while a message is shown the gauge's container
    /// is hidden, and when there is none the gauge returns.
    /// </summary>
    private void DisplayErrors( DepotNotification errors )
    {
      bool hasError = DisplayErrorMessage( errors );

      DisplayErrorIcons( errors );

      Toggle( hasError, errorMessage.transform );
      Toggle( !hasError, coinGaugeSlider.transform.parent );
    }

    /// <summary>
    /// The first matching flag wins, in the order NoRails, NoRoads, NoTransportLineDrawn,
    /// NoVehiclesAssigned, NoResourcesCarried; for example, NoRoads with NoVehiclesAssigned shows
    /// only the road message. With none of these flags it returns false and the text is left as it
    /// was.
    /// </summary>
    private bool DisplayErrorMessage( DepotNotification errors )
    {
      bool hasError = false;

      if( errors.Contains( DepotNotification.NoRails ) == true )
      {
        SetError( ERROR_KEY_NO_RAILS );
        hasError = true;
      }
      else if( errors.Contains( DepotNotification.NoRoads ) == true )
      {
        SetError( ERROR_KEY_NO_ROADS );
        hasError = true;
      }
      else if( errors.Contains( DepotNotification.NoTransportLineDrawn ) == true )
      {
        SetError( ERROR_KEY_NO_TRANSPORT_LINES );
        hasError = true;
      }
      else if( errors.Contains( DepotNotification.NoVehiclesAssigned ) == true )
      {
        SetError( ERROR_KEY_NO_VEHICLES );
        hasError = true;
      }
      else if( errors.Contains( DepotNotification.NoResourcesCarried ) == true )
      {
        SetError( ERROR_KEY_NO_RESOURCES );
        hasError = true;
      }

      return hasError;
    }

    /// <summary>
    /// Unlike the message, every set flag lights its own icon; NoRails and NoRoads both map to the
    /// move icon.
    /// </summary>
    private void DisplayErrorIcons( DepotNotification errors )
    {
      if( errors.Contains( DepotNotification.NoRails ) == true )
      {
        Toggle( true, moveErrorIcon.transform );
      }

      if( errors.Contains( DepotNotification.NoRoads ) == true )
      {
        Toggle( true, moveErrorIcon.transform );
      }

      if( errors.Contains( DepotNotification.NoTransportLineDrawn ) == true )
      {
        Toggle( true, editErrorIcon.transform );
      }

      if( errors.Contains( DepotNotification.NoVehiclesAssigned ) == true )
      {
        Toggle( true, vehicleErrorIcon.transform );
      }

      if( errors.Contains( DepotNotification.NoResourcesCarried ) == true )
      {
        Toggle( true, infoErrorIcon.transform );
      }
    }

    private void SetError( string msg )
    {
      errorMessage.text = Localization.Instance.GetLocalizedString( msg );
    }

    /// <summary>
    /// The slider takes the fraction current over max, computed in float; for example, 30 of 120
    /// coins gives 0.25.
    /// </summary>
    private void OnCoinsUpdated( int currentCoinCount, int maxCoinCount )
    {
      coinGaugeCurrent.text = currentCoinCount.ToString();
      coinGaugeMax.text = maxCoinCount.ToString();
      coinGaugeSlider.value = (float) currentCoinCount / maxCoinCount;
    }

    /// <summary>
    /// Tapping the gauge asks the depot to collect its coins.
    /// </summary>
    private void OnCoinSliderFillPressed()
    {
      selectedDepot.CollectCoins( true );
    }

    /// <summary>
    /// Called by the timer once per UPDATE_COINS_INTERVAL while the panel is enabled.
    /// </summary>
    private void UpdateCurrentCoins()
    {
      selectedDepot.UpdateCoinCount();
    }
  }
}
