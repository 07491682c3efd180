/*
 * Shows a stat or resource name, its current value and a bonus. Initialize stores the current and
 * next values and fills the texts. DoUpgradeTween then counts the displayed number up to the next
 * value; it does not change the stored values.
 */
using DG.Tweening;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components
{
    public class StatItem : MonoBehaviour
    {
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text valueText;
        [SerializeField]
        private Text bonusText;

        private int value;
        private int nextValue;

        public void Initialize(StatEnum stat, int value, int nextValue)
        {
            Initialize(stat.ToLocString(), value, nextValue);
        }

        public void Initialize(ResourceTypeEnum resource, int value, int nextValue)
        {
            Initialize(resource.ToLocString(), value, nextValue);
        }

        public Tween DoUpgradeTween(float duration)
        {
            // A local copy is tweened, so each call starts again from the stored value and the
            // fields stay unchanged.
            float shown = value;
            return DOTween.To(() => shown, x =>
            {
                shown = x;
                // Shows whole numbers only; for 5 to 8 over one second the text steps through 5,
                // 6, 7 and 8.
                valueText.text = Mathf.RoundToInt(x).ToString();
            }, nextValue, duration);
        }

        private void Initialize(string statName, int value, int nextValue)
        {
            this.value = value;
            this.nextValue = nextValue;
            nameText.text = statName;
            valueText.text = value.ToString();
            // With value 5 and next value 8 the bonus reads "+3"; a next value equal to or below
            // the current one shows no bonus.
            bonusText.text = nextValue > value ? "+" + (nextValue - value) : string.Empty;
        }
    }
}
