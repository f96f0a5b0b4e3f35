/*
 * Shows one short message at a time: it fades the text to fadeInColor, holds it for the given
 * duration, then fades it to fadeOutColor. Messages arrive as plain text through ShowMessage, or
 * as localization keys through the DisplayHint event.
 */
using System.Collections;
using FacilityManager.Behaviours;
using FacilityManager.Client;
using FacilityManager.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	[RequireComponent(typeof(Text))]
	public class TooltipMessage : MonoBehaviour {
		[Header("Timing and interpolation")]
		[SerializeField] private float          animationDuration = 1f;
		[SerializeField] private AnimationCurve interpolation;

		[Header("Colors")]
		[SerializeField] private Color fadeOutColor;
		[SerializeField] private Color fadeInColor;

		private Text _text;

		private void Start() {
			_text = GetComponent<Text>();
		}

		private void OnEnable() {
			EventBus<string, float>.Subscribe(EventId.DisplayHint, ShowTranslatedMessage);
		}

		private void OnDisable() {
			EventBus<string, float>.Unsubscribe(EventId.DisplayHint, ShowTranslatedMessage);
		}

		public void ShowTranslatedMessage(string messageKey, float duration = 1) {
			ShowMessage(Localization.GetText(messageKey), duration);
		}

		public void ShowMessage(string message, float duration = 1) {
			// Stopping the running fade lets a new message replace the old one part-way through.
			// The new fade-in starts from whatever colour the text has at that moment.
			StopAllCoroutines();
			
			_text.text = message;
			StartCoroutine(FadeIn(duration));
		}

		private IEnumerator FadeIn(float duration) {
			var startColor = _text.color;
			
			// Each fade takes about animationDuration seconds, because i grows by frame time over
			// that duration. The curve maps i to how far the colour has moved from the start
			// colour to the target.
			for (float i = 0; i <= 1; i += Time.deltaTime / animationDuration) {
				_text.color = Color.Lerp(startColor, fadeInColor, interpolation.Evaluate(i));
				yield return null;
			}

			_text.color = fadeInColor;
			// The text is visible for roughly the fade-in plus duration plus the fade-out; with
			// everything at 1, that is about 3 s.
			yield return new WaitForSeconds(duration);

			// The fade-out starts from fadeInColor, because the colour was set to it just above.
			startColor = _text.color;
			for (float i = 0; i <= 1; i += Time.deltaTime / animationDuration) {
				_text.color = Color.Lerp(startColor, fadeOutColor, interpolation.Evaluate(i));
				yield return null;
			}

			_text.color = fadeOutColor;
		}
	}
}
