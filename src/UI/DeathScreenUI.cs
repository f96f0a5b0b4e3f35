/*
 * On the "DisplayDeath" event it fades the death screen in, then fades it out four seconds later.
 */
using UnityEngine;

namespace FacilityManager.UI {
	public class DeathScreenUI : MonoBehaviour {
		[SerializeField] private UIAlphaAnimator _deathScreen;

		private void OnEnable() {
			EventBus.Subscribe("DisplayDeath", OnDisplayDeath);
		}

		private void OnDisable() {
			EventBus.Unsubscribe("DisplayDeath", OnDisplayDeath);
		}

		private void OnDisplayDeath() {
			_deathScreen.AnimateToValue(1f);
			// Invoke finds the method by its name string, so renaming HideDeathScreen requires
			// changing this text too.
			Invoke("HideDeathScreen", 4f);
		}

		private void HideDeathScreen() {
			_deathScreen.AnimateToValue(0f);
		}
	}
}
