/*
 * Lets the player pick a frame-rate cap from a dropdown. Every option label except option 0 is the
 * number itself; option 0 means no limit. The choice is stored in PlayerPrefs as a string, with
 * "-1" for no limit, and is applied to Application.targetFrameRate when picked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using FacilityManager.Utils;

namespace FacilityManager.UI {
	[RequireComponent(typeof(Dropdown))]
	public class FramerateLimiter : MonoBehaviour {
		public static string StringId = "framerate_limit";
		
		private Dropdown _dropdown;
		
		private void Start() {
			_dropdown = GetComponent<Dropdown>();
			// Option 0 gets a localized label, so it never matches a saved number and is reached
			// only through the index 0 default.
			_dropdown.options[0].text = Localization.GetText("mmenu_framelimit_nolimit");
			
			var savedLimit    = PlayerPrefs.GetString(StringId, "-1");
			var selectedIndex = 0;

			foreach (var data in _dropdown.options) {
				// A saved "-1", or a label no longer in the list, leaves index 0. For example, a
				// saved "60" with options [no limit, 30, 60] selects index 2.
				if (savedLimit == "-1") break;
				if (data.text != savedLimit) continue;

				selectedIndex = _dropdown.options.IndexOf(data);
				break;
			}

			_dropdown.value = selectedIndex;
			_dropdown.RefreshShownValue();
			// The listener is added after the value is set, so restoring the saved choice does not
			// store it again.
			_dropdown.onValueChanged.AddListener(OnDropdownSelect);
		}

		private void OnDropdownSelect(int itemNum) {
			// Every label other than option 0 must parse as an integer, or Convert.ToInt32 throws.
			var fps = itemNum == 0 ? -1 : System.Convert.ToInt32(_dropdown.options[itemNum].text);

			PlayerPrefs.SetString(StringId, fps.ToString());
			Application.targetFrameRate = fps;
		}
	}
}
