/*
 * Quits the application when the Button on the same object is clicked; in the Editor,
 * Application.Quit has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	[RequireComponent(typeof(Button))]
	public class Exiter : MonoBehaviour {
		private void Start() {
			GetComponent<Button>().onClick.AddListener(OnButtonClick);
		}

		private void OnButtonClick() {
			Application.Quit();
		}
	}
}
