/*
 * Saves a checkbox setting to PlayerPrefs under StringId as 1 or 0, and sets the toggle from the
 * saved value on start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	[RequireComponent(typeof(Toggle))]
	public class DebugFps : MonoBehaviour {
		public static string StringId = "debugFps";
		
		private void Start() {
			var toggle = GetComponent<Toggle>();
			toggle.onValueChanged.AddListener(OnToggle);
			// A missing key reads as 0, so the toggle is off until the player turns it on.
			toggle.isOn = PlayerPrefs.GetInt(StringId, 0) == 1;
		}

		private void OnToggle(bool state) {
			PlayerPrefs.SetInt(StringId, state ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
