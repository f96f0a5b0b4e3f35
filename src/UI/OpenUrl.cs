/*
 * Opens the URL set in the inspector with Application.OpenURL when the Button on the same object
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	public class OpenUrl : MonoBehaviour {
		[SerializeField] private string _url;

		private void Start() {
			GetComponent<Button>().onClick.AddListener(OnButtonClicked);
		}

		private void OnButtonClicked() {
			Application.OpenURL(_url);
		}
	}
}
