/*
 * Binds a dropdown to Unity's quality levels, with the option index equal to the level index. The
 * current level is shown on start, and a selection applies at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {

	[RequireComponent(typeof(Dropdown))]
	public class Quality : MonoBehaviour {

		private void Start() {
			var dropdown = GetComponent<Dropdown>();
			dropdown.value = QualitySettings.GetQualityLevel();
			dropdown.RefreshShownValue();
			// The listener is added after the value is set, so showing the current level does not
			// apply it again.
			dropdown.onValueChanged.AddListener(OnDropdownSelect);
		}

		private void OnDropdownSelect(int itemNum) {
			QualitySettings.SetQualityLevel(itemNum);
			Debug.Log($"Quality of the game has been changed to [{itemNum}]");
		}
	}
}
