/*
 * Drives a debug panel where a tester can change, while the game runs, the player's coin and
 * credit balances, the coin-generation settings, XP, game speed, audio mute and volume, and the
 * content-lock bypass. OnEnable connects each control's event to a handler and fills the fields
 * from the wallet, city settings, audio manager and time manager, and OnDisable removes the same
 * handlers. Most handlers parse the field text and write it straight into the matching singleton
 * or static manager. Pause, resume and the speed buttons share prevTimeScale and isPaused, so a
 * speed change made while paused first restores the earlier scale.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.Core.Audio;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Singleton;
using Evrivik.Core.Time;
using Evrivik.Core.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.Core;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.DesignTools
{
	public class DesignToolsGeneral : MonoBehaviour
	{
		[Space()]
		[SerializeField] private InputField coinValue;
		[SerializeField] private InputField creditValue;
		[SerializeField] private InputField updateIntervalValue;
		[SerializeField] private InputField periodLengthValue;
		[SerializeField] private InputField percentToShowValue;
		[Space()]
		[SerializeField] private InputField levelValue;
		[SerializeField] private InputField setXPValue;
		[SerializeField] private InputField addXPValue;
		[Space()]
		[SerializeField] private Text speedValue;
		[SerializeField] private ToggleButton pauseToggle;
		[SerializeField] private Button speedUpButton;
		[SerializeField] private Button SlowDownButton;
		[SerializeField] private Button resetButton;
		/// <summary>
		/// Time scale saved by PauseTime and restored by ResumeTime; it holds 0 until a pause has
		/// happened.
		/// </summary>
		private float prevTimeScale;
		/// <summary>
		/// True between PauseTime and ResumeTime; the speed buttons check it so that a click while
		/// paused only resumes.
		/// </summary>
		private bool isPaused;
		/// <summary>
		/// Amount each speed click adds or removes; with the default 0.5, a scale of 1.0 becomes
		/// 1.5 after speed up.
		/// </summary>
		[SerializeField] private float deltaTimeStep = 0.5f;
		[SerializeField] private Toggle masterMuteToggle;
		[SerializeField] private Toggle musicMuteToggle;
		[SerializeField] private Toggle sfxMuteToggle;
		[SerializeField] private InputField musicVolume;
		[SerializeField] private InputField ambientVolume;
		[SerializeField] private Toggle showResourcesForSectors;
		[SerializeField] private Toggle bypassLock;
		[SerializeField] private Button godMode;
		[SerializeField] private Button fillWallet;
		[SerializeField] private Button emptyWallet;
		[SerializeField] private Button clearMap;
		[SerializeField] private Button reloadGame;

		/// <summary>
		/// Controls become interactable only once the city has loaded and initialised, because
		/// their handlers need the wallet, city settings or audio manager; otherwise they keep the
		/// state set on them in the scene. Start runs once, after the first OnEnable.
		/// </summary>
		private void Start()
		{
			if (CityManager.GameLoadedAndInitialized)
			{
				pauseToggle.Interactable = true;
				speedUpButton.interactable = true;
				SlowDownButton.interactable = true;
				resetButton.interactable = true;
				showResourcesForSectors.interactable = true;
				bypassLock.interactable = true;
				fillWallet.interactable = true;
				godMode.interactable = true;
				emptyWallet.interactable = true;
				clearMap.interactable = true;
				coinValue.interactable = true;
				creditValue.interactable = true;
				levelValue.interactable = true;
				setXPValue.interactable = true;
				addXPValue.interactable = true;
				masterMuteToggle.interactable = true;
				musicMuteToggle.interactable = true;
				sfxMuteToggle.interactable = true;
				musicVolume.interactable = true;
				ambientVolume.interactable = true;
			}
		}
		/// <summary>
		/// Each listener added here has a matching removal in OnDisable, so hiding and showing the
		/// panel never registers a handler twice.
		/// </summary>
		private void OnEnable()
		{
			coinValue.onEndEdit.AddListener(OnCoinValueEdit);
			creditValue.onEndEdit.AddListener(OnCreditValueEdit);
			updateIntervalValue.onEndEdit.AddListener(OnCoinGenUpdateIntervalEdit);
			periodLengthValue.onEndEdit.AddListener(OnCoinGenPeriodLengthEdit);
			percentToShowValue.onEndEdit.AddListener(OnCoinGenPercentEdit);
			levelValue.onEndEdit.AddListener(OnLevelEdit);
			setXPValue.onEndEdit.AddListener(OnSetXPEdit);
			addXPValue.onEndEdit.AddListener(OnAddXPEdit);
			pauseToggle.primaryStateEnteredCallBack += ResumeTime;
			pauseToggle.secondaryStateEnteredCallback += PauseTime;
			speedUpButton.onClick.AddListener(OnSpeedUpClicked);
			SlowDownButton.onClick.AddListener(OnSlowDownClicked);
			resetButton.onClick.AddListener(OnResetClicked);
			masterMuteToggle.onValueChanged.AddListener(MasterMute);
			musicMuteToggle.onValueChanged.AddListener(MusicMute);
			sfxMuteToggle.onValueChanged.AddListener(SFXMute);
			musicVolume.onEndEdit.AddListener(OnMusicVolumeEdit);
			ambientVolume.onEndEdit.AddListener(OnAmbientVolumeEdit);
			showResourcesForSectors.onValueChanged.AddListener(OnShowResourcesForSectors);
			bypassLock.onValueChanged.AddListener(OnToggleBypassLock);
			godMode.onClick.AddListener(OnGodMode);
			fillWallet.onClick.AddListener(OnFillWallet);
			emptyWallet.onClick.AddListener(OnEmptyWallet);
			clearMap.onClick.AddListener(OnClearMapPressed);
			reloadGame.onClick.AddListener(OnReloadGamePressed);

			// The wallet may not exist yet; in that case the balance fields keep their current
			// text.
			if (Player.Wallet != null)
			{
				coinValue.text = Player.Wallet.GetCoinBalance().ToString();
				creditValue.text = Player.Wallet.GetCreditBalance().ToString();
			}

			// Runs after the listeners are attached; setting a Toggle's isOn there raises
			// onValueChanged when the value differs, which writes the same value back to the audio
			// manager or settings.
			SetInitialValue();
		}
		private void OnDisable()
		{
			coinValue.onEndEdit.RemoveListener(OnCoinValueEdit);
			creditValue.onEndEdit.RemoveListener(OnCreditValueEdit);
			updateIntervalValue.onEndEdit.RemoveListener(OnCoinGenUpdateIntervalEdit);
			periodLengthValue.onEndEdit.RemoveListener(OnCoinGenPeriodLengthEdit);
			percentToShowValue.onEndEdit.RemoveListener(OnCoinGenPercentEdit);
			levelValue.onEndEdit.RemoveListener(OnLevelEdit);
			setXPValue.onEndEdit.RemoveListener(OnSetXPEdit);
			addXPValue.onEndEdit.RemoveListener(OnAddXPEdit);
			pauseToggle.primaryStateEnteredCallBack -= ResumeTime;
			pauseToggle.secondaryStateEnteredCallback -= PauseTime;
			speedUpButton.onClick.RemoveListener(OnSpeedUpClicked);
			SlowDownButton.onClick.RemoveListener(OnSlowDownClicked);
			resetButton.onClick.RemoveListener(OnResetClicked);
			masterMuteToggle.onValueChanged.RemoveListener(MasterMute);
			musicMuteToggle.onValueChanged.RemoveListener(MusicMute);
			sfxMuteToggle.onValueChanged.RemoveListener(SFXMute);
			musicVolume.onEndEdit.RemoveListener(OnMusicVolumeEdit);
			ambientVolume.onEndEdit.RemoveListener(OnAmbientVolumeEdit);
			showResourcesForSectors.onValueChanged.RemoveListener(OnShowResourcesForSectors);
			bypassLock.onValueChanged.RemoveListener(OnToggleBypassLock);
			fillWallet.onClick.RemoveListener(OnFillWallet);
			godMode.onClick.RemoveListener(OnGodMode);
			emptyWallet.onClick.RemoveListener(OnEmptyWallet);
			clearMap.onClick.RemoveListener(OnClearMapPressed);
			reloadGame.onClick.RemoveListener(OnReloadGamePressed);
		}
		/// <summary>
		/// Saves the current scale before setting it to zero so that ResumeTime can return to it.
		/// </summary>
		public void PauseTime()
		{
			prevTimeScale = TimeManager.Instance.GetTimeScale();
			TimeManager.Instance.SetTimeScale(0f);
			speedValue.text = TimeManager.Instance.GetTimeScale().ToString();
			isPaused = true;
		}
		/// <summary>
		/// Restores the scale saved by PauseTime and forces the pause toggle back to its unpaused
		/// look, because the speed and reset buttons also reach this method without the toggle
		/// being clicked.
		/// </summary>
		public void ResumeTime()
		{
			TimeManager.Instance.SetTimeScale(prevTimeScale);
			speedValue.text = TimeManager.Instance.GetTimeScale().ToString();
			isPaused = false;
			pauseToggle.isToggled = false;
			pauseToggle.UpdateVisuals();
		}
		/// <summary>
		/// While paused, a click only resumes at the saved scale; otherwise it raises the scale by
		/// deltaTimeStep and shows the new value.
		/// </summary>
		private void OnSpeedUpClicked()
		{
			if (isPaused)
			{
				ResumeTime();
				return;
			}

			TimeManager.Instance.SetTimeScale(TimeManager.Instance.GetTimeScale() + deltaTimeStep);
			speedValue.text = TimeManager.Instance.GetTimeScale().ToString();
		}
		/// <summary>
		/// Mirror of OnSpeedUpClicked that lowers the scale by deltaTimeStep, for example from 1.0
		/// to 0.5.
		/// </summary>
		private void OnSlowDownClicked()
		{
			if (isPaused)
			{
				ResumeTime();
				return;
			}

			TimeManager.Instance.SetTimeScale(TimeManager.Instance.GetTimeScale() - deltaTimeStep);
			speedValue.text = TimeManager.Instance.GetTimeScale().ToString();
		}
		/// <summary>
		/// ResumeTime runs first to clear the pause state and reset the toggle, then the scale is
		/// set to 1 whatever ResumeTime restored.
		/// </summary>
		private void OnResetClicked()
		{
			ResumeTime();
			TimeManager.Instance.SetTimeScale(1.0f);
			speedValue.text = TimeManager.Instance.GetTimeScale().ToString();
		}
		/// <summary>
		/// Copies the coin-generation settings, mute states, volumes, sector-resource flag,
		/// lock-bypass flag and time scale into the controls, but only after the city has loaded,
		/// because CitySettings is read here.
		/// </summary>
		private void SetInitialValue()
		{
			if(CityManager.GameLoadedAndInitialized)
			{
				updateIntervalValue.text = CityManager.CitySettings.CoinGenUpdateInterval.ToString();
				periodLengthValue.text = CityManager.CitySettings.CoinGenPeriodLength.ToString();
				percentToShowValue.text = CityManager.CitySettings.CoinGenPercentToShow.ToString();
				masterMuteToggle.isOn =  AudioManager.Instance.GetMuteValue(MixerType.Master);
				musicMuteToggle.isOn = AudioManager.Instance.GetMuteValue(MixerType.Music);
				sfxMuteToggle.isOn = AudioManager.Instance.GetMuteValue(MixerType.SFX);
				musicVolume.text = AudioManager.Instance.GetVolumeValue(MixerType.Music).ToString();
				ambientVolume.text = AudioManager.Instance.GetVolumeValue(MixerType.Ambient).ToString();
				showResourcesForSectors.isOn = CityManager.CitySettings.ShowFullResourcesForSectors;
				bypassLock.isOn = BaseSingleton<ContentAvailabilityManager>.Instance.DebugBypassLock;
				speedValue.text = TimeManager.Instance.GetTimeScale().ToString();
			}
		}
		/// <summary>
		/// Gives 1000 of each unlocked card, fills the wallet, turns on the content-lock bypass and
		/// tints the button green.
		/// </summary>
		private void OnGodMode()
		{
			BaseSingleton<CardInventoryManager>.Instance.DebugAddAllUnlockedCard(1000);

			OnFillWallet();

			var templist = BaseSingleton<GameDatabase>.Instance.PlayerLevelData.GetRange(BaseSingleton<GameDatabase>.Instance.PlayerLevelData.Count - 1,1);

			BaseSingleton<ContentAvailabilityManager>.Instance.DebugBypassLock = true;
			godMode.image.color = new Color(0, 1f, 0);
		}
		/// <summary>
		/// Tops each balance up to a fixed value by adding the gap: with 1,000 coins it adds
		/// 999,998,999 to reach 999,999,999, and credits reach 99,999 the same way.
		/// </summary>
		private void OnFillWallet()
		{
			Player.Wallet.AddCoins(999999999 - Player.Wallet.GetCoinBalance());
			Player.Wallet.AddCredits(99999 - Player.Wallet.GetCreditBalance());
			fillWallet.image.color = new Color(0, 1f, 0);
		}
		/// <summary>
		/// Spends exactly the current balances so both reach zero, then tints the button red.
		/// </summary>
		private void OnEmptyWallet()
		{
			Player.Wallet.SpendCoins(Player.Wallet.GetCoinBalance());
			Player.Wallet.SpendCredits(Player.Wallet.GetCreditBalance());
			emptyWallet.image.color = new Color(1f, 0, 0);
		}
		private void OnClearMapPressed()
		{
		}
		private void OnReloadGamePressed()
		{
			GameManager.ResetGame();
		}
		/// <summary>
		/// Moves the coin balance to the typed amount by spending or adding the difference. With a
		/// balance of 500, typing 200 gives a difference of 300 and spends 300; typing 800 gives
		/// -300 and adds 300; typing 500 changes nothing.
		/// </summary>
		private void OnCoinValueEdit(string arg0)
		{
			int value = int.Parse(arg0);
			int difference = Player.Wallet.GetCoinBalance() - value;
			if(difference != 0)
			{
				if(Mathf.Sign(difference) == 1)
				{
					Player.Wallet.SpendCoins(difference);
				}
				else
				{
					Player.Wallet.AddCoins(-difference);
				}
			}
		}
		/// <summary>
		/// Same difference logic as OnCoinValueEdit, applied to the credit balance.
		/// </summary>
		private void OnCreditValueEdit(string arg0)
		{
			int value = int.Parse(arg0);
			int difference = Player.Wallet.GetCreditBalance() - value;
			if (difference != 0)
			{
				if (Mathf.Sign(difference) == 1)
				{
					Player.Wallet.SpendCredits(difference);
				}
				else
				{
					Player.Wallet.AddCredits(-difference);
				}
			}
		}
		/// <summary>
		/// Writes the parsed value straight into the city settings; the three coin-generation
		/// handlers all follow this pattern.
		/// </summary>
		private void OnCoinGenUpdateIntervalEdit(string arg0)
		{
			CityManager.CitySettings.CoinGenUpdateInterval = int.Parse(arg0);
		}
		private void OnCoinGenPeriodLengthEdit(string arg0)
		{
			CityManager.CitySettings.CoinGenPeriodLength = int.Parse(arg0);
		}
		private void OnCoinGenPercentEdit(string arg0)
		{
			CityManager.CitySettings.CoinGenPercentToShow = int.Parse(arg0);
		}
		private void OnLevelEdit(string arg0)
		{
			int levelIndexValue = 0;
			if (Int32.TryParse(arg0, out levelIndexValue))
			{
			}
		}
		private void OnSetXPEdit(string arg0)
		{
			int valueXP = 0;
			if (Int32.TryParse(arg0, out valueXP))
			{
			}
		}
		/// <summary>
		/// Only numeric input reaches AddXp; any other text is ignored.
		/// </summary>
		private void OnAddXPEdit(string arg0)
		{
			int valueXP = 0;
			if (Int32.TryParse(arg0, out valueXP))
			{
				Player.PlayerLevel.AddXp(valueXP, false);
			}
		}
		/// <summary>
		/// Stores the flag in the city settings, and SetInitialValue reads it back on the next
		/// enable.
		/// </summary>
		private void OnShowResourcesForSectors(bool value)
		{
			CityManager.CitySettings.ShowFullResourcesForSectors = value;
		}
		private void OnToggleBypassLock(bool toggleState)
		{
			BaseSingleton<ContentAvailabilityManager>.Instance.DebugBypassLock = toggleState;
		}
		/// <summary>
		/// An on toggle means that mixer is muted, which matches SetInitialValue filling isOn from
		/// GetMuteValue.
		/// </summary>
		private void MasterMute(bool value)
		{
			AudioManager.Instance.ToggleMute(MixerType.Master, value);
		}
		private void MusicMute(bool value)
		{
			AudioManager.Instance.ToggleMute(MixerType.Music, value);
		}
		private void SFXMute(bool value)
		{
			AudioManager.Instance.ToggleMute(MixerType.SFX, value);
		}
		/// <summary>
		/// Non-numeric text is ignored; a valid integer goes to the audio manager for the music
		/// mixer, and OnAmbientVolumeEdit does the same for the ambient mixer.
		/// </summary>
		private void OnMusicVolumeEdit(string arg0)
		{
			int value = 0;
			if (Int32.TryParse(arg0, out value))
			{
				AudioManager.Instance.SetVolume(MixerType.Music, value);
			}

		}

		private void OnAmbientVolumeEdit(string arg0)
		{
			int value = 0;
			if (Int32.TryParse(arg0, out value))
			{
				AudioManager.Instance.SetVolume(MixerType.Ambient, value);
			}
		}
	}
}
