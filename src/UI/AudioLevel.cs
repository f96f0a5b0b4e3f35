/*
 * Ties AudioListener.volume to a slider and stores it in PlayerPrefs, starting at 1 (full volume)
 * when nothing is saved.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	[RequireComponent(typeof(Slider))]
	public class AudioLevel : MonoBehaviour {
		public static string AUDIO_LEVEL_IDSTR = "audioLevel";

		private void Start() {
			var slider = GetComponent<Slider>();
			AudioListener.volume = PlayerPrefs.GetFloat(AUDIO_LEVEL_IDSTR, 1f);
			slider.value = AudioListener.volume;
			// The listener is added after the initial value is set, so loading does not write the
			// pref back.
			slider.onValueChanged.AddListener(OnValueChanged);
		}

		private void OnValueChanged(float value) {
			AudioListener.volume = value;
			PlayerPrefs.SetFloat(AUDIO_LEVEL_IDSTR, value);
			PlayerPrefs.Save();
		}
	}
}
