/*
 * Provides a debug tab that grants a reward bundle by its UID. Awake shows a notice instead of the
 * contents when the city has not loaded. The button handler parses the UID, confirms the bundle
 * exists in GameDatabase, awards it through RewardsSystem and reports the result in resultText.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.RewardsSystem;
using Evrivik.Core.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.DesignTools
{
	public class DesignToolsRewards : MonoBehaviour
	{
		[SerializeField] private InputField rewardUIDInputField;
		[SerializeField] private Button getRewardButton;
		[SerializeField] private Text resultText;

		[SerializeField] private RectTransform rewardsTabContents;
		[SerializeField] private Text notAvailableText;

		/// <summary>
		/// Availability is read once, at Awake, in the same way as the mission tab.
		/// </summary>
		private void Awake()
		{
			bool isAvailable = CityManager.GameLoadedAndInitialized;
			notAvailableText.gameObject.SetActive(!isAvailable);
			rewardsTabContents.gameObject.SetActive(isAvailable);
		}

		private void OnEnable()
		{
			getRewardButton.onClick.AddListener(OnGetRewardButtonPressed);
			rewardUIDInputField.onEndEdit.AddListener(OnRewardUIDInputFieldValueChanged);
		}

		private void OnDisable()
		{
			getRewardButton.onClick.RemoveListener(OnGetRewardButtonPressed);
			rewardUIDInputField.onEndEdit.RemoveListener(OnRewardUIDInputFieldValueChanged);
		}

		private void OnGetRewardButtonPressed()
		{
			if(rewardUIDInputField.text.Length == 0)
			{
				resultText.color = Color.red;
				resultText.text = $"Please enter valid reward UID";
				return;
			}

			// The UID is checked against the database before anything is awarded, so an unknown
			// UID only produces the red message.
			int rewardUID = int.Parse(rewardUIDInputField.text);
			RewardBundle rewardBundle = BaseSingleton<GameDatabase>.Instance.GetRewardBundleByUid(rewardUID);
			
			//If the reward don't exist
			if(rewardBundle == null)
			{
				resultText.color = Color.red;
				resultText.text = $"Reward UID {rewardUID} does not exist. Please check Reward Database for all possible UIDs.";
				return;
			}

			RewardsSystem.RewardsSystem.AwardRewardBundle(rewardUID, true);
			resultText.color = Color.green;
			resultText.text = $"Reward UID {rewardUID} rewarded successfully!";
		}

		/// <summary>
		/// A negative entry is reset to 0 by rewriting the field text; rewardUID is not stored
		/// anywhere.
		/// </summary>
		private void OnRewardUIDInputFieldValueChanged(string arg0)
		{
			if (arg0.Length == 0)
				return;

			int rewardUID = int.Parse(arg0);
			if(rewardUID < 0)
			{
				rewardUID = 0;
				rewardUIDInputField.text = "0";
			}
		}
	}
}
