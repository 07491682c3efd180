/*
 * Button-driven mission banner: presses of the required Button raise
 * OnMissionCompleteWidgetPressed, and InitializeView sets the objective label from a mission via
 * MissionViewUtil.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
    [RequireComponent(typeof(Button))]
    public class MissionCompleteWidget : MonoBehaviour
    {
        [SerializeField]
        private Text objectiveText;

        public Action OnMissionCompleteWidgetPressed { get; set; }

        private void Awake()
        {
            // The lambda reads the property at click time, so a handler assigned after Awake is
            // still called.
            GetComponent<Button>().onClick.AddListener(() => OnMissionCompleteWidgetPressed.SafeInvoke());
        }

        public void InitializeView(Mission.Mission mission)
        {
            objectiveText.text = MissionViewUtil.CreateMissionObjectiveText(mission);
        }
    }
}
