/*
 * Runs the top-level design tools panel. It pauses the game while the panel is open and offers
 * save, delete, export and close actions plus a readable-save switch. Tab buttons and the close
 * sprite reflect whether CityManager reports the game as loaded and initialized. Export serializes
 * CityManager.CitySettings, opens the export dialog with that text, then saves the design
 * settings. Closing resumes the paused game and closes the view.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Evrivik.Core.PauseSystem;
using Evrivik.Core.SaveSystem;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class DesignToolsView : BaseView
    {
        #region Variables
        #region Variables tab buttons
        [SerializeField] private List<Button> _tabButtons;
        #endregion

        [Space]
        [SerializeField] private Button saveGameButton;
        [SerializeField] private Button deletePlayerPrefsButton;
        [SerializeField] private Button deleteSaveButton;
        [SerializeField] private Button exportButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Toggle readableSaveToggle;

        [SerializeField] private Sprite closeButtonSkipSprite;

        [SerializeField] private Text versionAndPlayerIdText;
        #endregion

        #region Unit Methods
        /// <summary>
        /// The matching PauseSystem.Resume call is in OnCloseClicked.
        /// </summary>
        private void Awake()
        {
            PauseSystem.Pause();
            
            // Before the game has loaded, the close button shows the skip sprite instead of its
            // normal image.
            if(!CityManager.GameLoadedAndInitialized)
                closeButton.image.sprite = closeButtonSkipSprite;

            readableSaveToggle.isOn = SaveSystem.saveReadable;
            // The result looks like "PlayerId: X \n Version: Y", where the version comes from the
            // loaded BuildInfo data.
            versionAndPlayerIdText.text = string.Format("PlayerId: {0} \n Version: {1}", BaseSingleton<PlayfabManager>.Instance.PlayFabId, BuildInfo.LoadedData.DotSeparatedFullVersion);
        }

        [Conditional("DEV")]
        private void OnEnable()
        {
            // Tabs stay non-interactable until the game is loaded and initialized. The check runs
            // on every enable, so the buttons reflect the state at that moment.
            foreach (var button in _tabButtons)
            {
                button.interactable = CityManager.GameLoadedAndInitialized;
            }
            saveGameButton.onClick.AddListener(OnSaveClicked);
            deletePlayerPrefsButton.onClick.AddListener(OnDeletePlayerPrefsClicked);
            deleteSaveButton.onClick.AddListener(OnDeleteSaveClicked);
            exportButton.onClick.AddListener(OnExportClicked);
            closeButton.onClick.AddListener(OnCloseClicked);
            readableSaveToggle.onValueChanged.AddListener(OnReadabilityToggled);

        }

        [Conditional("DEV")]
        private void OnDisable()
        {
            saveGameButton.onClick.RemoveListener(OnSaveClicked);
            deletePlayerPrefsButton.onClick.RemoveListener(OnDeletePlayerPrefsClicked);
            deleteSaveButton.onClick.RemoveListener(OnDeleteSaveClicked);
            exportButton.onClick.RemoveListener(OnExportClicked);
            closeButton.onClick.RemoveListener(OnCloseClicked);
            readableSaveToggle.onValueChanged.RemoveListener(OnReadabilityToggled);
        }
        #endregion

        #region Methods
        private void OnSaveClicked()
        {
            SaveSystem.SaveAll();
        }

        /// <summary>
        /// Clears every PlayerPrefs key for the application, not only design-tool values.
        /// </summary>
        private void OnDeletePlayerPrefsClicked()
        {
            PlayerPrefs.DeleteAll();
        }

        private void OnDeleteSaveClicked()
        {
            SaveSystem.ResetAllSaves();
        }

        /// <summary>
        /// The dialog is added before the settings are saved, and the exported JSON is the
        /// in-memory CitySettings at the moment of the click.
        /// </summary>
        private void OnExportClicked()
        {
            string text = TinyJSON.JSON.Dump(CityManager.CitySettings);
            ViewManager.Instance.AddView(View.DesignToolsExportDialog, text);
            SaveSettings();
        }

        /// <summary>
        /// Sets the static flag that Awake reads to initialise this toggle.
        /// </summary>
        private void OnReadabilityToggled(bool toggleState)
        {
            SaveSystem.saveReadable = toggleState;
        }

        private void OnCloseClicked()
        {
            PauseSystem.Resume();
            CloseView();
        }

        private void SaveSettings()
        {
            Data.StaticData.Settings.DesignSettings.SaveSettings();
        }
        #endregion
    }
}
