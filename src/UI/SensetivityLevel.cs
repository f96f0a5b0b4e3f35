/*
 * Binds a slider to the camera's mouse sensitivity. On start, the PlayerPrefs value (3.55 if none
 * is saved) is applied to the camera and shown on the slider. Every slider change is applied to
 * the camera and saved at once.
 */
using FacilityManager.Client;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	[RequireComponent(typeof(Slider))]
	public class SensetivityLevel : MonoBehaviour {
		public static string SENSETIVITY_IDSTR = "sensetivity";

		private void Start() {
			var slider = GetComponent<Slider>();
			ClientManager.Camera.MouseSensetivity = PlayerPrefs.GetFloat(SENSETIVITY_IDSTR, 3.55f);
			slider.value = ClientManager.Camera.MouseSensetivity;
			// The listener is added after the slider is set, so loading the saved value does not
			// write it back.
			slider.onValueChanged.AddListener(OnValueChanged);
		}

		private void OnValueChanged(float value) {
			ClientManager.Camera.MouseSensetivity = value;
			PlayerPrefs.SetFloat(SENSETIVITY_IDSTR, value);
			PlayerPrefs.Save();
		}
	}
}
