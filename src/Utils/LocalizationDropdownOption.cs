/*
 * Replaces the text of one dropdown option with its localized text when the language is not
 * English, then refreshes the caption in case that option is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.Utils {
	public class LocalizationDropdownOption : MonoBehaviour {
		[SerializeField][Header("Localization params")] private string localizationKey = "";

		[Header("Localization object")]
		[SerializeField] private Dropdown _localizationDropdown;
		[SerializeField] private int _localizationElement;

		private void Start() {
			if(Localization.IsDefaultLang) {
				return;
			}
			_localizationDropdown.options[_localizationElement].text = Localization.GetText(localizationKey);
			_localizationDropdown.RefreshShownValue();
		}

		/// <summary>
		/// In the Editor, fills an empty dropdown reference from the same object.
		/// </summary>
		private void OnValidate() {
			if(_localizationDropdown == null) {
				_localizationDropdown = GetComponent<Dropdown>();
			}
		}
	}
}
