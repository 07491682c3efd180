/*
 * Shows the selected entity's name and card level uid. When nothing is selected the texts keep
 * their old values. ResetContent refreshes only while the panel is active, since Show refreshes it
 * on activation anyway.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Panels
{
    public class DetailedInfoPanel : BasePanel
    {
        [SerializeField]
        private Text nameText;

        [SerializeField]
        private Text levelText;

        public void ResetContent()
        {
            if (gameObject.activeSelf)
            {
                UpdateContent();
            }
        }

        public override void UpdateContent()
        {
            SelectionManager selectionManager = City.City.Instance.SelectionManager;
            if (selectionManager.SelectedEntity == null)
            {
                return;
            }

            nameText.text = selectionManager.EntityName;
            levelText.text = selectionManager.SelectedEntity.StaticData.CardData.LevelUid.ToString();
        }
    }
}
