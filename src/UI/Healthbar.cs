/*
 * Shows local health in a fill bar, a tinted bar and vignette, and an "HP" text, driven by
 * "UpdateHealth" events that carry current and maximum health. A player spawn shows these elements
 * and a spectator spawn hides them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	public class Healthbar : MonoBehaviour {
		[SerializeField] private AnimationCurve interpolationCurve;

		[Header("Animation objects")]
		[SerializeField] private UIColorAnimator _healthbarColorAnimator;
		[SerializeField] private UIColorAnimator _healthVinneteAnimator;

		[Header("UI objects")]
		[SerializeField] private Image _healthBarProgress;
		[SerializeField] private Image _healthVinnete;
		[SerializeField] private Text _healthText;

		private void OnEnable() {
			EventBus<int, int>.Subscribe("UpdateHealth", OnUpdateHealth);
			EventBus.Subscribe("PlayerSpawned", OnPlayerSpawned);
			EventBus.Subscribe("SpectatorSpawned", OnSpectatorSpawned);
		}

		private void OnDisable() {
			EventBus<int, int>.Unsubscribe("UpdateHealth", OnUpdateHealth);
			EventBus.Unsubscribe("PlayerSpawned", OnPlayerSpawned);
			EventBus.Unsubscribe("SpectatorSpawned", OnSpectatorSpawned);
		}

		private void OnUpdateHealth(int goal, int maxHealth) {
			// Fraction of maximum health: 75 of 100 gives 0.75, which drives the fill and both
			// color animators.
			float floatGoal = (float)goal / maxHealth;
			// Stops any running fill so the new animation starts from the current fill rather than
			// two coroutines writing fillAmount.
			StopAllCoroutines();
			StartCoroutine(AnimateFilling(_healthBarProgress.fillAmount, floatGoal));
			_healthbarColorAnimator.AnimateToValue(floatGoal);
			_healthVinneteAnimator.AnimateToValue(floatGoal);

			_healthText.text = "HP: " + goal;
		}

		private IEnumerator AnimateFilling(float startValue, float goalValue) {
			// Progress rises by twice the frame time, so a fill takes about half a second, with
			// the curve shaping the easing.
			for(float i = 0; i < 1; i += Time.deltaTime * 2) {
				_healthBarProgress.fillAmount = Mathf.Lerp(startValue, goalValue, interpolationCurve.Evaluate(i));
				yield return null;
			}
			// The loop stops before progress reaches 1, so the exact goal is set at the end.
			_healthBarProgress.fillAmount = goalValue;
		}

		private void OnPlayerSpawned() {
			SetVisibility(true);
		}

		private void OnSpectatorSpawned() {
			SetVisibility(false);
		}

		private void SetVisibility(bool visible) {
			_healthBarProgress.enabled = visible;
			_healthVinnete.enabled = visible;
			_healthText.enabled = visible;
		}
	}
}
