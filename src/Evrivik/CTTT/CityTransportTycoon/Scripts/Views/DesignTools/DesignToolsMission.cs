/*
 * Provides a debug tab that activates a mission by its numeric ID and saves the mission state.
 * Awake hides the tab's contents behind a notice when the city has not loaded. Otherwise the
 * button handler checks the typed ID, looks the mission up in MissionSystem, activates it and
 * saves.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.RewardsSystem;
using Evrivik.Core.Singleton;
using System;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.DesignTools
{
	public class DesignToolsMission : MonoBehaviour
	{
		[SerializeField] private InputField missionUIDInputField;
		[SerializeField] private Button setActive;
		[SerializeField] private Text resultText;

		[SerializeField] private RectTransform missionTabContents;
		[SerializeField] private Text notAvailableText;

		/// <summary>
		/// Availability is checked only here, so a tab created before the city loads keeps showing
		/// the notice.
		/// </summary>
		private void Awake()
		{
			bool isAvailable = CityManager.GameLoadedAndInitialized;
			notAvailableText.gameObject.SetActive(!isAvailable);
			missionTabContents.gameObject.SetActive(isAvailable);
		}

		private void OnEnable()
		{
			setActive.onClick.AddListener(OnMissionActiveButtonPressed);
			missionUIDInputField.onEndEdit.AddListener(OnMissionIdValueChanged);
		}

		private void OnDisable()
		{
			setActive.onClick.RemoveListener(OnMissionActiveButtonPressed);
			missionUIDInputField.onEndEdit.RemoveListener(OnMissionIdValueChanged);
		}

		/// <summary>
		/// Sets the corresponding mission to active.
		/// </summary>
		private void OnMissionActiveButtonPressed()
		{
			if(missionUIDInputField.text.Length == 0)
			{
				resultText.color = Color.red;
				resultText.text = $"Please enter valid reward UID";
				return;
			}

			// If parsing fails, missionID stays 0, so the check below treats bad text like an ID
			// of 0 and returns without a message.
			System.Int32.TryParse(missionUIDInputField.text, out int missionID);

			if (missionID == 0)
				return;

			Mission.Mission mission = MissionSystem.Instance.GetMission(missionID);

			//If the mission doesn't exist
			if (mission == null)
			{
				resultText.color = Color.red;
				resultText.text = $"Mission ID {missionID} does not exist. Please check Mission Database for all possible IDs.";
				return;
			}

			// Activation is followed by a save of the mission data so that the change persists.
			MissionSystem.Instance.SetMissionActive(mission);
			SaveSystem.Save(SaveType.Missions);
		}

		/// <summary>
		/// Negative IDs are replaced with 0 in the field; empty or non-numeric text is left as
		/// typed.
		/// </summary>
		private void OnMissionIdValueChanged(string missionString)
		{
			if (missionString.Length == 0)
				return;

			if (!Int32.TryParse(missionString, out int missionID))
				return;

			if (missionID < 0)
			{
				missionUIDInputField.text = "0";
			}
		}
	}
}
