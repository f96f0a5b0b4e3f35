/*
 * Shows an FPS readout refreshed about every refreshFrequency seconds; Start hides it unless the
 * DebugFps preference is 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	[RequireComponent(typeof(Text))]
	public class FPSCounter : MonoBehaviour {
		[SerializeField] private float refreshFrequency = 0.4f;
		private float timeSinceLastUpdate = 0;
		private Text _text;

		private void Start() {
			_text = GetComponent<Text>();
			gameObject.SetActive(PlayerPrefs.GetInt(DebugFps.StringId, 0) == 1);
		}

		private void Update() {
			if(timeSinceLastUpdate < refreshFrequency) {
				timeSinceLastUpdate += Time.deltaTime;

			}
			else {
				// Uses only the current frame's unscaled delta, truncated: 0.016 s gives 62.
				_text.text = "FPS: " + (int)(1f / Time.unscaledDeltaTime);
				timeSinceLastUpdate = 0f;
			}
		}
	}
}
