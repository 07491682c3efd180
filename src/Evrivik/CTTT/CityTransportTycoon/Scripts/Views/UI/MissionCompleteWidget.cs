using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI
{
    /// <summary>
    /// The HUD notice of a completed mission; pressing it calls <see cref="OnMissionCompleteWidgetPressed"/>.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class MissionCompleteWidget : MonoBehaviour
    {
        [SerializeField]
        private Text objectiveText;

        public Action OnMissionCompleteWidgetPressed { get; set; }

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() => OnMissionCompleteWidgetPressed.SafeInvoke());
        }

        public void InitializeView(Mission.Mission mission)
        {
            objectiveText.text = MissionViewUtil.CreateMissionObjectiveText(mission);
        }
    }
}
