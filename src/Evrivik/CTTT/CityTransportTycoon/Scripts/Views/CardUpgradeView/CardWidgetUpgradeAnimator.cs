/*
 * Pops the card widget from zero up to its authored scale as one step of a sequence, then sways
 * its rotation every frame for as long as the coroutine runs. Awake records the scale before
 * hiding the card, so the pop-in returns it to its original size.
 */
using DG.Tweening;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using System.Collections;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.CardUpgradeView
{
	[RequireComponent(typeof(CardWidget))]
	public class CardWidgetUpgradeAnimator : MonoBehaviour
	{
		private CardWidget cardWidget;

		private Vector3 finalScale;

		[SerializeField] private float cardPopInDuration = 0.25f;
		[SerializeField] private Ease cardPopInEase = Ease.Linear;
		[SerializeField] private Vector3 cardRotationRange = Vector3.zero;
		[SerializeField] private Vector3 cardRotationSpeed = Vector3.zero;

		private void Awake()
		{
			cardWidget = GetComponent<CardWidget>();
			finalScale = cardWidget.transform.localScale;
			cardWidget.transform.localScale = Vector3.zero;
		}

		private void OnDestroy()
		{
			// Stops the endless float loop along with the object.
			StopAllCoroutines();
		}

		public void AddIntroToSequence(Sequence sequence)
		{
			// The float loop starts only once the pop-in has finished.
			sequence.Append(cardWidget.transform.DOScale(finalScale, cardPopInDuration).SetEase(cardPopInEase)
				.OnComplete(BeginCardFloatLoop));
		}

		public void BeginCardFloatLoop()
		{
			StartCoroutine(CardFloatLoop());
		}

		private IEnumerator CardFloatLoop()
		{
			while (true)
			{
				// The coroutine yields first, so the first rotation is set on the next frame.
				yield return null;

				// The X and Z axes swing by ±range at their speed; for example, range 5 and speed
				// 2 swing ±5° with a period of π s. The Y axis uses Cos(Time.time) scaled by
				// range.y times speed.y.
				cardWidget.transform.localRotation = Quaternion.Euler(
					Mathf.Sin(Time.time * cardRotationSpeed.x) * cardRotationRange.x,
					Mathf.Cos(Time.time) * (cardRotationRange.y * cardRotationSpeed.y),
					Mathf.Sin(Time.time * cardRotationSpeed.z) * cardRotationRange.z);
			}
		}
	}
}
