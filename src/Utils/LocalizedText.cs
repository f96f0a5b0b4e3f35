/*
 * Sets a Text to its localized string at Start, leaving the authored text when English is active;
 * in the Editor, an empty reference is filled from the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.Utils {
	public class LocalizedText : MonoBehaviour {
		[SerializeField] [Header("Localization params")] private string localizationKey = "";

		[Header("Localization object")]
		[SerializeField] private Text localizableText;

		private void Start() {
			if(!Localization.IsDefaultLang) {
				localizableText.text = Localization.GetText(localizationKey);
			}
		}

		private void OnValidate() {
			if(localizableText == null) {
				localizableText = GetComponent<Text>();
			}
		}
	}
}
