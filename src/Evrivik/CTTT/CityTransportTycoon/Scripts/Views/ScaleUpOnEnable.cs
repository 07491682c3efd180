/*
 * Scales the object up from zero each time it is enabled, after a one-frame wait and the
 * configured delay.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class ScaleUpOnEnable : MonoBehaviour
    {
        [SerializeField]
        private float duration = 0.3f;

        public Vector3 InitialScale { get; set; } = Vector3.one;

        public float Delay { get; set; }

        private void OnEnable()
        {
            // Collapsing the object at once keeps it from showing at full size before the tween
            // starts.
            transform.localScale = Vector3.zero;
            StartCoroutine(ScaleUp());
        }

        private IEnumerator ScaleUp()
        {
            // Waiting one frame lets a caller set InitialScale or Delay right after enabling the
            // object, before the tween reads them.
            yield return null;
            transform.DOScale(InitialScale, duration).SetDelay(Delay);
        }
    }
}
