using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    /// <summary>
    /// Pops its object in when enabled: from nothing up to <see cref="InitialScale"/> after <see cref="Delay"/> seconds.
    /// Both may be set in the frame the object is enabled.
    /// </summary>
    public class ScaleUpOnEnable : MonoBehaviour
    {
        [SerializeField]
        private float duration = 0.3f;

        public Vector3 InitialScale { get; set; } = Vector3.one;

        public float Delay { get; set; }

        private void OnEnable()
        {
            transform.localScale = Vector3.zero;
            StartCoroutine(ScaleUp());
        }

        private IEnumerator ScaleUp()
        {
            yield return null;
            transform.DOScale(InitialScale, duration).SetDelay(Delay);
        }
    }
}
